using System.Runtime.Serialization;

/// <summary>
/// One queued information cut-in, kept in the saved queue.
/// </summary>
[DataContract]
public class InformationCutinQueueData
{
    /// <summary>
    /// Dialog id it shows for; 0 shows for any id.
    /// </summary>
    [DataMember]
    public int index;

    [DataMember]
    public string text;

    /// <summary>
    /// Added to the active log when shown, unless empty.
    /// </summary>
    [DataMember]
    public string log;

    /// <summary>
    /// Prefab name under Resources/InformationCutin/.
    /// </summary>
    [DataMember]
    public string className;

    [DataMember]
    public string data;

    public InformationCutinQueueData()
    {
        index = 0;
        text = string.Empty;
        log = string.Empty;
        className = string.Empty;
        data = string.Empty;
    }

    public InformationCutinQueueData(string text, string log, string className, string d)
    {
        this.index = 0;
        this.text = text;
        this.log = log;
        this.className = className;
        this.data = d;
    }

    public InformationCutinQueueData(int index, string text, string className, string d)
    {
        this.index = index;
        this.text = text;
        this.log = string.Empty;
        this.className = className;
        this.data = d;
    }
}
