/*
 * Top-level Extra menu. It keeps the current mode and a remembered page per mode in static fields
 * that outlast scene loads, and disables the tab button of the current mode. Switching modes loads
 * the matching scene once the modal controller has restored its modals. Returning to the title
 * turns off recollection mode first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using CoreSystem;
using CoreSystem.AdvSystem;
using CoreSystem.RootManager;
using CoreSystem.Expander;

//回想モード画面

public class ExtraMainControl : ComponentsBase
{
    public enum ExtraMode
    {
        CG = 0,
        ALL = 1,
        H = 2,
        BGM = 3,
        ETC = 4,
    }

    public static ExtraMode Extramode;

    [SerializeField, SetComponent("button{0}", 5)]
    private ButtonExpander[] _button;

    [SerializeField]
    public ExtraMode startExtramode;
    /// <summary>
    /// One remembered page per mode, indexed by the ExtraMode values 0 to 4.
    /// </summary>
    public static int[] Pages = new int[5];
    private static Action jv;

    public static void ResetPages()
    {
        Extramode = ExtraMode.CG;
        for (int i = 0; i < 5; i++)
        {
            Pages[i] = 0;
        }
    }

    private void Awake()
    {
        Extramode = startExtramode;

        for (int i = 0; i < _button.Length; i++)
        {
            // Only the tab of the current mode is made non-interactable.
            _button[i].interactable = (i != (int)Extramode);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetPages(ButtonEventData e)
    {
        // Clicking the current mode's tab does nothing.
        if (Extramode != (ExtraMode)e.buttonIndex)
        {
			// The mode and scene change happen inside the callback, so Extramode changes only when
			// the restore runs it.
			CoreModalControl.Instance.restorModalEvent(() => 
			{
				string scenename = string.Empty;
				switch (e.buttonIndex)
				{
					case 0: Extramode = ExtraMode.CG; scenename = "ExtraCgScene"; break;
					case 1: Extramode = ExtraMode.ALL; scenename = "ExtraAllScene"; break;
					case 2: Extramode = ExtraMode.H; scenename = "ExtraHScene"; break;
					case 3: Extramode = ExtraMode.BGM; scenename = "ExtraBgmScene"; break;
					case 4: Extramode = ExtraMode.ETC; scenename = "ExtraEtcScene"; break;
				}
				SceneManager.LoadScene(scenename);
			});
        }
    }
    public void OnReturnTitle(ButtonEventData ev)
    {
        AdventureDataControl.RecollectionMode = false;
		CoreModalControl.Instance.restorModalEvent(() => 
		{
			RootManager.GoToTitle();
		});
    }
}
