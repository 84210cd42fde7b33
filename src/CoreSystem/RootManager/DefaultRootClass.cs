/*
 * Scene-entry handlers for the root manager: methods tagged with RootManagerSceneType (a number, a
 * label and a scene name) set shared static state in the adventure, movie, splash and extra
 * systems, using the _option, _node and _savenode fields of the base class. The adventure starters
 * reset the adventure mode and locks, choose the script file, and copy GameDatas.isLoaded into
 * AdventureDataModel.isLoaded. They zero the script index only when no save was loaded, so a
 * loaded save keeps its stored index. Every handler returns 0 except SetMovieStarter, which can
 * return 1.
 */
using System;
using CoreSystem.RootManager;
using UnityEngine;

namespace CoreSystem.RootManager
{
	public class DefaultRootClass : RootManagerEventBase
    {
        public DefaultRootClass()
        {
        }

        /// <summary>
        /// Only logs the guid of the saved current node, so _savenode and its currentNode must
        /// already be set.
        /// </summary>
        public int Setinitialize()
        {
            Debug.Log("Setinitialize= " + this._savenode.currentNode.guid);
            return 0;
        }

        /// <summary>
        /// Adventure locks are released before any node whose target scene name contains neither
        /// "AdvViews" nor "MoviePlay". Adventure and movie scenes therefore keep the locks set by
        /// earlier steps.
        /// </summary>
        public int OnNodePreEvent()
        {
            if ((!this._savenode.loadSceneName.Contains("AdvViews")) && (!this._savenode.loadSceneName.Contains("MoviePlay")))
            {
                CoreSystem.AdvSystem.AdventureDataModel.SetLockRelease();
            }
            Debug.Log("OnNodePreEvent= " + this._savenode.currentNode.guid);
            return 0;
        }

        [RootManagerSceneType(3, "Title", "TitleScene")]
        public int SetTitleStarter()
        {
            return 0;
        }

        /// <summary>
        /// Puts the adventure into normal mode with save/load, skip and jump unlocked before the
        /// script position is chosen.
        /// </summary>
        [RootManagerSceneType(2, "Adv", "AdvViews")]
        public int SetAvgStarter()
        {
            CoreSystem.AdvSystem.AdventureDataControl.advMode = CoreSystem.AdvSystem.AdvMode.normal;
            CoreSystem.AdvSystem.AdventureDataControl.LockSaveLoad = false;
            CoreSystem.AdvSystem.AdventureDataControl.LockSkip = false;
            CoreSystem.AdvSystem.AdventureDataControl.LockJump = false;
            CoreSystem.AdvSystem.AdvDataControlUser controlData = GameDataSaveSet.Instance.advDataControlUser;
            // These logs show the jump file and label as stored, before any option below changes
            // them.
            UnityEngine.Debug.Log("controlData.jumpfile= " + controlData.jumpfile);
            UnityEngine.Debug.Log("controlData.jumplabel= " + controlData.jumplabel);
            // Option 0 replaces the script file when no save was loaded and option 1 the jump label;
            // a missing or empty entry keeps the saved value. When _option is null or empty, none of
            // this runs, including the isLoaded copy and the index reset.
            if ((this._option != null) && (this._option.Length > 0))
            {
                // Example: with options {"ch01", ""} and no loaded save, filename becomes "ch01",
                // jumplabel keeps its stored value and indexNum is set to 0.
                if (!string.IsNullOrEmpty(this._option[0]) && !GameDatas.isLoaded)
                {
                    controlData.filename = this._option[0];
                }
                if (this._option.Length > 1)
                {
                    if (!string.IsNullOrEmpty(this._option[1]))
                    {
                        controlData.jumplabel = this._option[1];
                    }
                }
                CoreSystem.AdvSystem.AdventureDataModel.isLoaded = GameDatas.isLoaded;
                if (!GameDatas.isLoaded)
                {
                    controlData.indexNum = 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Takes the script file from the node's name and ignores _option. It calls OnResetControl
        /// instead of clearing each lock one by one.
        /// </summary>
        [RootManagerSceneType(7, "AdvMode", "AdvViews")]
        public int SetAvgStarterMode()
        {
            CoreSystem.AdvSystem.AdventureDataControl.advMode = CoreSystem.AdvSystem.AdvMode.normal;
            CoreSystem.AdvSystem.AdventureDataControl.OnResetControl();
            CoreSystem.AdvSystem.AdvDataControlUser controlData = GameDataSaveSet.Instance.advDataControlUser;
            controlData.filename = this._node.Name;
            UnityEngine.Debug.Log("controlData.jumpfile= " + controlData.jumpfile);
            UnityEngine.Debug.Log("controlData.jumplabel= " + controlData.jumplabel);
            CoreSystem.AdvSystem.AdventureDataModel.isLoaded = GameDatas.isLoaded;
            if (!GameDatas.isLoaded)
            {
                controlData.indexNum = 0;
            }
            return 0;
        }

        /// <summary>
        /// Only in recollection mode does this pick the extra scene from Extramode. In any other
        /// mode, or outside recollection, the node's sceneName is left unchanged.
        /// </summary>
        [RootManagerSceneType(6, "Special", "")]
        public int OnSpecialStarter()
        {
            if (CoreSystem.AdvSystem.AdventureDataControl.RecollectionMode)
            {
                switch (ExtraMainControl.Extramode)
                {
                    case ExtraMainControl.ExtraMode.ALL:
                        this._node.sceneName = "ExtraAllScene";
                        return 0;
                    case ExtraMainControl.ExtraMode.BGM:
                        this._node.sceneName = "ExtraBgmScene";
                        return 0;
                    case ExtraMainControl.ExtraMode.CG:
                        this._node.sceneName = "ExtraCgScene";
                        return 0;
                    case ExtraMainControl.ExtraMode.ETC:
                        this._node.sceneName = "ExtraEtcScene";
                        return 0;
                    case ExtraMainControl.ExtraMode.H:
                        this._node.sceneName = "ExtraHScene";
                        return 0;
                }
            }
            return 0;
        }

        [RootManagerSceneType(10, "Mission", "MissionScene")]
        public int OnMainMenuStarter()
        {
            return 0;
        }

        public int onDgnStarter()
        {
            return 0;
        }

        /// <summary>
        /// Resets the adventure control state before the battle node's scene.
        /// </summary>
        [RootManagerSceneType(12, "Battle", "moviePlay")]
        public int OnBattleStarter()
        {
            CoreSystem.AdvSystem.AdventureDataControl.OnResetControl();
            return 0;
        }

        public int onTopStarter()
        {
            return 0;
        }

        [RootManagerSceneType(4, "Movie", "MoviePlay")]
        public int SetMovieStarter()
        {
            // _option is read without a null check here. An empty first option keeps the previous
            // movie name.
            if (this._option.Length > 0 && this._option[0] != string.Empty)
            {
                MoviePlayControl.movieName = this._option[0];
            }

            // The only handler here that can return non-zero: it returns 1 while the jump button
            // lock is set.
            return CoreSystem.AdvSystem.AdventureDataModel.LockJumpButton ? 1 : 0;
        }

        /// <summary>
        /// Like SetAvgStarter, but the script file always comes from the node's name and options
        /// are ignored.
        /// </summary>
        [RootManagerSceneType(1, "AdvName", "AdvViews")]
        public int SetAvgStarterName()
        {
            CoreSystem.AdvSystem.AdventureDataControl.advMode = CoreSystem.AdvSystem.AdvMode.normal;
            CoreSystem.AdvSystem.AdventureDataControl.LockSaveLoad = false;
            CoreSystem.AdvSystem.AdventureDataControl.LockSkip = false;
            CoreSystem.AdvSystem.AdventureDataControl.LockJump = false;
            CoreSystem.AdvSystem.AdvDataControlUser controlData = GameDataSaveSet.Instance.advDataControlUser;
            controlData.filename = this._node.Name;
            CoreSystem.AdvSystem.AdventureDataModel.isLoaded = GameDatas.isLoaded;
            if (!GameDatas.isLoaded)
            {
                controlData.indexNum = 0;
            }
            return 0;
        }

        [RootManagerSceneType(9, "AdvNameReset", "AdvViews")]
        public int SetAvgStarterNameReset()
        {
            CoreSystem.AdvSystem.AdventureDataControl.advMode = CoreSystem.AdvSystem.AdvMode.normal;
            CoreSystem.AdvSystem.AdventureDataControl.LockSaveLoad = false;
            CoreSystem.AdvSystem.AdventureDataControl.LockSkip = false;
            // Unlike the other adventure starters, this sets LockJump to true and then calls both
            // SetLockRelease and OnResetControl.
            CoreSystem.AdvSystem.AdventureDataControl.LockJump = true;
            CoreSystem.AdvSystem.AdventureDataModel.SetLockRelease();
            CoreSystem.AdvSystem.AdventureDataControl.OnResetControl();
            CoreSystem.AdvSystem.AdvDataControlUser controlData = GameDataSaveSet.Instance.advDataControlUser;
            controlData.filename = this._node.Name;
            CoreSystem.AdvSystem.AdventureDataModel.isLoaded = GameDatas.isLoaded;
            if (!GameDatas.isLoaded)
            {
                controlData.indexNum = 0;
            }
            return 0;
        }

        [RootManagerSceneType(5, "Splash", "SplashScene")]
        public int SetSplashSceneStarter()
        {
            // Image and duration are set together, and only when both are non-empty. The duration
            // is read with a dot decimal whatever the culture; float.Parse throws on text it cannot
            // read.
            if (this._option.Length > 1 && this._option[0] != string.Empty && this._option[1] != string.Empty)
            {
                SplashSceneControl.imageFile = this._option[0];
                SplashSceneControl.duration = float.Parse(_option[1], System.Globalization.CultureInfo.InvariantCulture);
            }

            // The sound file is set on its own. Example: options {"logo", "2.5"} set the image and
            // a duration of 2.5, but leave soundFile as it was.
            if(this._option.Length > 2 && this._option[2] != string.Empty)
                SplashSceneControl.soundFile = this._option[2];

            return 0;
        }
    }
}
