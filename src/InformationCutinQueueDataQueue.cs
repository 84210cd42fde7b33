using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Saved queue of information cut-ins, oldest first.
/// </summary>
[CollectionDataContract]
public class InformationCutinQueueDataQueue : List<InformationCutinQueueData>
{
}
