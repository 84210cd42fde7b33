using System.Collections;
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// The story's help button (uiInfo_bt_que, clicked by F1): loads the help page bundle, sets the
    /// story's pages (literalDataSet.HelpImages[0]) and opens the help screen.
    /// </summary>
    public class HelpShowHandler : CoreMonoBehaviour
    {
        public void OnHelpShow(Expander.ButtonEventData e)
        {
            CoreModalControl.Instance.SetLock(false);
            StartCoroutine(HelpShow());
        }

        IEnumerator HelpShow()
        {
            // HelpControl reads its pages from the bundle database, so the bundle is loaded first.
            yield return AssetLoad.GetAssetBundleReceiver("helpimage");
            HelpControl.SetData(literalDataSet.HelpImages[0]);
            HelpControl.OnShow();
        }
    }
}
