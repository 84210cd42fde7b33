using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// List of extras entries; its JSON is an array of LDExtraData.
    /// </summary>
    public class LDExtraDataSet : List<LDExtraData>
    {
    }
}
