/*
 * Per-user control settings serialized by data contract. The constructor gives every member a
 * fresh default and registers the new object as the shared Instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CoreSystem;

[DataContract]
public class UserControlDataSet : BaseDataSet<UserControlDataSet>
{
    public UserControlDataSet()
    {
        // Each construction overwrites Instance, so the object built last is the one shared.
        BaseDataSet<UserControlDataSet>.Instance = this;
        this.debugLevel = 0;
        this.Flg = new DataFlagSet();
        this.defaultScreenSet = new Dictionary<string, string>();
        this.activeLogControl = new ActiveLogControl();
        this.DialogQueue = new InformationCutinQueueDataQueue();
    }

    [DataMember]
    public DataFlagSet Flg;
    [DataMember]
    public int debugLevel;
    [DataMember]
    public Dictionary<string, string> defaultScreenSet;
    [DataMember]
    public ActiveLogControl activeLogControl;
    [DataMember]
    public InformationCutinQueueDataQueue DialogQueue;
}
