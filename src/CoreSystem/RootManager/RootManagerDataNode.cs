/*
 * Defines the serialisable node records that StartProcessExec walks. Each node carries an id and
 * guid, a mode type, scene choice, event lists, BGM fields and a list of named out nodes that
 * point to target guids. DataContract and DataMember mark which fields are serialised. The lookup
 * methods turn an out-node name into a guid, falling back to the out node named "next", and
 * setData copies a node so that its out-node list and options are not shared with the source.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// One exit of a node: routing looks it up by name, and guid is the target node. setData uses
    /// the copy constructor so that copied nodes get their own instances.
    /// </summary>
    [DataContract]
    public class OutNodes
    {
        [DataMember]
        public string name;
        [DataMember]
        public string memo;

        [DataMember]
        public string guid;
        public OutNodes()
        {
            name = string.Empty; memo = string.Empty; guid = string.Empty;
        }
        public OutNodes(string n)
        {
            name = n; memo = string.Empty; guid = string.Empty;
        }
        public OutNodes(string n, string g)
        {
            name = n; memo = string.Empty; guid = g;
        }

        public OutNodes(OutNodes d)
        {
            name = d.name; memo = d.memo; guid = d.guid;
        }

    }

    /// <summary>
    /// The constructor first runs the base parameterless constructor, so Set resets every field
    /// before id, guid and the data are copied in.
    /// </summary>
    [DataContract]
    public class RootManagerDataNodeEdit : RootManagerDataNode
    {
        /// <summary>
        /// あとで入るもの
        /// </summary>
        public RootManagerDataNodeEdit(RootManagerDataNode d)
        {
            id = d.id;
            guid = d.guid;
            setData(d);
        }
    }

    [DataContract]
    public class RootManagerDataNode
    {

        [DataMember]
        public int id;
        [DataMember]
        public string Name = string.Empty;
        [DataMember]
        public int group;
        [DataMember]
        public int saveTitle;

        /// <summary>
        /// Order matters: GetDefaultGuid falls back to index 0, and skipNode and event results pick
        /// entries by one-based index.
        /// </summary>
        [DataMember]
        public List<OutNodes> outNode;

        /* Scene */
        [DataMember]
        public int sceneType;
        [DataMember]
        public string Tags = string.Empty;
        [DataMember]
        public string sceneName = string.Empty;

        /// <summary>
        /// One-based slot in the save's overflag list, where 0 means no slot.
        /// </summary>
        [DataMember]
        public int flagType;
        /// <summary>
        /// When true, OnEndNode keeps the save's over value after routing instead of clearing it.
        /// </summary>
        [DataMember]
        public bool overthrow;

        [DataMember]
        public string sceneEvent = string.Empty;
        [DataMember]
        public string sceneOption = string.Empty;
        [DataMember]
        public List<string> options;

        [DataMember]
        public bool loadImage;

        [DataMember]
        public string loadImageFile = string.Empty;
        [DataMember]
        public string nodeEvent = string.Empty;
        [DataMember]
        public string MainBgm = string.Empty;
        [DataMember]
        public bool restorBgm;
        [DataMember]
        public bool stopBgm;
        [DataMember]
        public float fadeInBgm = 0.5f;
        [DataMember]
        public float fadeOutBgm = 0.5f;

        /// <summary>
        /// RootManager acts on values 1, 6, 7, 9, 10, 11 and 12 in mode 1; any other value is
        /// handled as a normal node.
        /// </summary>
        [DataMember]
        public int nodeModeType;
        [DataMember]
        public bool skipScreen;
        /// <summary>
        /// One-based index into outNode, where 0 means no skip.
        /// </summary>
        [DataMember]
        public int skipNode;
        [DataMember]
        public bool systemNode;

        [DataMember]
        public string memo = string.Empty;
        [DataMember]
        public string guid = string.Empty;

        /// <summary>
        /// The file a type-7 node enters, and the recallList key used when that file's type-6 node
        /// returns.
        /// </summary>
        [DataMember]
        public string subFile;
        /// <summary>
        /// ';'-separated event names run by EventCallsNcalc, in which entries containing '#' are
        /// skipped.
        /// </summary>
        [DataMember]
        public string nodePreEvent = string.Empty;
        [DataMember]
        public string nodePostEvent = string.Empty;


        public RootManagerDataNode()
        {
            Set(0, string.Empty);
        }
        public RootManagerDataNode(int id, string guid)
        {
            Set(id, guid);
        }
        public RootManagerDataNode(RootManagerDataNode d)
        {
            id = d.id;
            guid = d.guid;
            setData(d);
        }

        /// <summary>
        /// データモジュールの初期化
        /// </summary>
        public void Set(int id, string guid)
        {
            // Resets every serialised field except the two fade values, which keep their 0.5
            // initialisers or their earlier values.
            this.id = id;
            this.group = 0;
            this.Name = string.Empty;
            this.outNode = new List<OutNodes>();
            this.saveTitle = 0;

            this.Tags = string.Empty;
            this.sceneEvent = string.Empty;
            this.sceneName = string.Empty;
            this.sceneType = 0;

            this.flagType = 0;
            this.overthrow = false;

            this.options = new List<string>();
            this.sceneOption = string.Empty;
            this.nodeEvent = string.Empty;

            this.loadImage = false;
            this.loadImageFile = string.Empty;
            this.MainBgm = string.Empty;
            this.restorBgm = false;
            this.stopBgm = false;

            this.nodeModeType = 0;
            this.skipScreen = false;
            this.skipNode = 0;
            this.systemNode = false;

            this.memo = string.Empty;
            this.guid = guid;
            this.subFile = string.Empty;
            this.nodePreEvent = string.Empty;
            this.nodePostEvent = string.Empty;
        }

        /// <summary>
        /// Example: out nodes [a, next] give next's guid, [a, b] give a's guid, and an empty list
        /// returns def unchanged.
        /// </summary>
        public string GetDefaultGuid(string def)
        {
            if (outNode.Count > 0)
            {
                int ix = outNode.FindIndex(a => a.name == "next");
                if (ix != -1)
                {
                    def = outNode[ix].guid;
                }
                else
                {
                    def = outNode[0].guid;
                }
            }
            return def;
        }

        /// <summary>
        /// Example: asking for "win" with [lose, next] gives next's guid, and with neither a match
        /// nor "next" the result is empty.
        /// </summary>
        public string GetNodeGuid(string name)
        {
            string gd = string.Empty;
            int ix;
            ix = outNode.FindIndex(a => a.name == name);
            if (ix != -1)
            {
                gd = outNode[ix].guid;
            }
            else
            {
                ix = outNode.FindIndex(a => a.name == "next");
                if (ix != -1)
                {
                    gd = outNode[ix].guid;
                }
            }
            return gd;
        }

        /// <summary>
        /// Same lookup, but def is tried as a name before falling back to "next".
        /// </summary>
        public string GetNodeGuid(string name, string def)
        {
            string gd = string.Empty;
            int ix;
            ix = outNode.FindIndex(a => a.name == name);
            if (ix != -1)
            {
                gd = outNode[ix].guid;
            }
            else
            {
                ix = outNode.FindIndex(a => a.name == def);
                if (ix != -1)
                {
                    gd = outNode[ix].guid;
                }
                else
                {
                    ix = outNode.FindIndex(a => a.name == "next");
                    if (ix != -1)
                    {
                        gd = outNode[ix].guid;
                    }
                }
            }
            return gd;
        }

        /// <summary>
        /// True only for an exact, case-sensitive name match.
        /// </summary>
        public bool IsOutNode(string name)
        {
            OutNodes ot = outNode.Find(a => a.name == name);
            return (ot != null);
        }

        /// <summary>
        /// データモジュールのコピー
        /// </summary>
        public void setData(RootManagerDataNode d)
        {
            // id and guid are left alone here; the constructors copy them separately.
            group = d.group;
            Name = d.Name;
            // A fresh list of copied OutNodes keeps later edits to either node from reaching the
            // other. A null outNode or options on d throws.
            outNode = new List<OutNodes>();
            foreach (OutNodes n in d.outNode)
            {
                outNode.Add(new OutNodes(n));
            }
            saveTitle = d.saveTitle;

            Tags = d.Tags;
            sceneEvent = d.sceneEvent;
            sceneName = d.sceneName;
            sceneType = d.sceneType;

            flagType = d.flagType;
            overthrow = d.overthrow;

            options = new List<string>(d.options);
            sceneOption = d.sceneOption;
            nodeEvent = d.nodeEvent;

            loadImage = d.loadImage;
            loadImageFile = d.loadImageFile;
            MainBgm = d.MainBgm;
            restorBgm = d.restorBgm;
            stopBgm = d.stopBgm;
            fadeInBgm = d.fadeInBgm;
            fadeOutBgm = d.fadeOutBgm;

            nodeModeType = d.nodeModeType;
            skipScreen = d.skipScreen;
            skipNode = d.skipNode;
            systemNode = d.systemNode;
            memo = d.memo;
            subFile = d.subFile;
            nodePreEvent = d.nodePreEvent;
            nodePostEvent = d.nodePostEvent;
        }
    }

}
