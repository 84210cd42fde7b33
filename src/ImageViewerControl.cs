/*
 * Full-screen viewer that shows an array of image paths one at a time. Set must run before the
 * viewer opens so the count starts at 0. Opening fades the first image in over a black backdrop,
 * and each click advances to the next image with a fade. After the last image, or on a right
 * click, the viewer asks the modal controller to restore.
 */
using System.Collections;
using CoreSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

using CoreSystem.SoundManager;
using CoreSystem.Expander;

//回想モードのCG

public class ImageViewerControl : ControlBase
{
    [SerializeField, SetComponent("Panel")]
    private GameObject _Panel;
    [SerializeField, SetComponent("Panel/Image")]
    private Image _Image;
    [SerializeField, SetComponent("Panel/viewImage")]
    private Image _viewImage;
    public int count;
    public string[] Images;

    void Start()
    {
    }
    void Update()
    {

    }

    public void Set(string[] s)
    {
        Images = s;
        count = 0;
    }

    private void LoadImage(int n)
    {
        // Paths are used as given plus ".png", so they must already name their bundle.
        string fi = string.Format("{0}.png", Images[n]);
        _viewImage.sprite = AssetLoad.Load<Sprite>(fi);
    }
    public void OnPointerClick(ButtonEventData e)
    {
        // Input stays locked until the fade ends, so rapid clicks cannot skip images.
        OnlockInput();
        count++;

        // With 3 images, the third click makes count 3 and closes the viewer.
        if (count < Images.Length)
        {
            StartCoroutine(ShowImageMotion());
        }
        else
        {
            CoreModalControl.Instance.restorModal(this.gameObject);
        }
    }

    public override System.Collections.IEnumerator OnOpen()
    {
        OnlockInput();
        yield return StartCoroutine(ShowMotion());
    }

    public override System.Collections.IEnumerator OnClose()
    {
        OnlockInput();
        yield return StartCoroutine(CloseMotion());
    }

    public override void OnKeyUpdate()
    {
    }
    public override void OnRightClick()
    {
        CoreModalControl.Instance.restorModal(this.gameObject);
    }

    private IEnumerator ShowMotion ()
	{
		IsShow = true;

		_Panel.SetActive(true);
		_viewImage.color = new Color(1, 1, 1, 0.0f);
		_Image.color = Color.black;

		LoadImage(count);
		// The image fades in on the front layer; after the fade its sprite is copied to the back
		// image, so the next fade starts over the current picture.
		_viewImage.DOFade(1.0f, 0.3f).SetEase(Ease.Linear);

		yield return new WaitForSecondsRealtime (0.3f);

		_Image.color = Color.white;
		_Image.sprite = _viewImage.sprite;

		// The first open uses the first-time unlock, while later steps use OnUnlockInput.
		OnUnlockInputFirst();
	}

    private IEnumerator CloseMotion ()
	{
		IsShow = false;

		// The back image is cleared at once while the front image fades out, and the panel is
		// hidden after the fade.
		_Image.color = Color.clear;
		_viewImage.DOFade(0.0f, 0.2f).SetEase(Ease.Linear);

		yield return new WaitForSecondsRealtime (0.2f);

		_Panel.SetActive(false);
	}

    private IEnumerator ShowImageMotion ()
    {
		_viewImage.color = new Color(1, 1, 1, 0.0f);

		LoadImage(count);
		_viewImage.DOFade(1.0f, 0.3f).SetEase(Ease.Linear);

		yield return new WaitForSecondsRealtime (0.3f);

		_Image.color = Color.white;
		_Image.sprite = _viewImage.sprite;

		OnUnlockInput();
	}
}
