/*
 * Shows one stage layer or camera from a ViewImageData and plays its move steps. SetData hides the
 * object or places it at the data's start or end state. LoadImages then fetches the main and added
 * sprites through AssetLoad as a coroutine, and is kept for OnEnable when the object is inactive.
 * Two Tracks run the same step list: Update advances the position track and the colour track,
 * writing _pos, _rot, _scale and _color and setting _dirty. LateUpdate then puts those values on
 * top of the home transform captured at Awake. _loadSerial ties each load to the latest request,
 * so Hide or a newer load makes an older coroutine drop its result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// One image layer of the stage, or a camera: shows the image of a ViewImageData on the Image
    /// of this object (objects without an Image, like a camera, only move) and plays its move
    /// steps frame by frame. Position, rotation and scale of the data are relative to how the
    /// object sits in the scene (offsets, and a scale factor).
    /// </summary>
    public class MoveHandler : CoreMonoBehaviour
    {
        /// <summary>
        /// Added to the position in Apply on top of home and _pos; the setter marks dirty, so a
        /// change shows at the next LateUpdate.
        /// </summary>
        private Vector3 _offset = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Set by any change that needs Apply; cleared only inside Apply.
        /// </summary>
        private bool _dirty;

        private Image _image;
        /// <summary>
        /// Child image for the added sprite, made on demand in LoadImages the first time an added
        /// sprite arrives. It takes the same colour as the main image.
        /// </summary>
        private Image _addImage;
        /// <summary>
        /// Makes SetHome take the scene's transform only once, so later Apply calls never capture
        /// their own output as home.
        /// </summary>
        private bool _homeSet;
        private Vector3 _homePos;
        private Vector3 _homeRot;
        private Vector3 _homeScale;

        /// <summary>
        /// Relative values combined with the home transform in Apply. Zero position and rotation,
        /// unit scale and white are the identity.
        /// </summary>
        private Vector3 _pos = new Vector3(0f, 0f, 0f);
        private Vector3 _rot = new Vector3(0f, 0f, 0f);
        private Vector3 _scale = new Vector3(1f, 1f, 1f);
        private Color _color = Color.white;

        /// <summary>
        /// Names of the sprites now shown. LoadImages compares against them to skip reloading an
        /// unchanged image.
        /// </summary>
        private string _imageName = string.Empty;
        private string _addName = string.Empty;
        /// <summary>
        /// Raised by every load and by Hide. A load applies its result only if the serial is still
        /// its own.
        /// </summary>
        private int _loadSerial;
        /// <summary>
        /// Last data asked for while the object was inactive; only the latest request is kept.
        /// </summary>
        private ViewImageData _pending;
        private bool _pendingForce;

        /// <summary>
        /// Playback state of one step list: the current step index, the time spent in it, and the
        /// values captured when the step began, which are the start of its interpolation.
        /// </summary>
        private class Track
        {
            public List<ViewMoveData> steps;
            public int index;
            public float time;
            public bool active;
            public Vector3 pos, rot, scale;
            public Color color;
        }

        /// <summary>
        /// Both tracks walk the same moveData list: _move reads only step transforms and _tint
        /// reads only step colours.
        /// </summary>
        private readonly Track _move = new Track();
        private readonly Track _tint = new Track();

        public Image image
        {
            get
            {
                // Objects without an Image keep this null, so every access on them calls
                // GetComponent again.
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }
                return _image;
            }
        }

        /// <summary>Added to the position, e.g. by a camera shake.</summary>
        public Vector3 offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
                _dirty = true;
            }
        }

        void Awake()
        {
            // Captures the scene transform before any Apply can change it.
            SetHome();
        }

        void OnEnable()
        {
            // Coroutines cannot start on an inactive object, so a load asked for while inactive is
            // started here; it is cleared first so a later enable does not start it again.
            if (_pending != null)
            {
                var d = _pending;
                _pending = null;
                StartCoroutine(LoadImages(d, _pendingForce));
            }
        }

        void Update()
        {
            // Position track first, then colour, both before LateUpdate applies them.
            Step(_move, true);
            Step(_tint, false);
        }

        void LateUpdate()
        {
            if (_dirty)
            {
                Apply();
            }
        }

        /// <summary>
        /// Stores the transform as it sits in the scene the first time it is called; Apply calls it
        /// too, in case Apply runs before Awake.
        /// </summary>
        private void SetHome()
        {
            if (!_homeSet)
            {
                _homeSet = true;
                _homePos = transform.localPosition;
                _homeRot = transform.localEulerAngles;
                _homeScale = transform.localScale;
            }
        }

        /// <summary>
        /// Example: home position (100,0,0), _pos (10,5,0) and offset (0,2,0) give (110,7,0); home
        /// scale (2,2,1) times _scale (0.5,1,1) gives (1,2,1). Rotation is added per Euler angle.
        /// </summary>
        private void Apply()
        {
            SetHome();
            _dirty = false;
            transform.localPosition = _homePos + _pos + _offset;
            transform.localEulerAngles = _homeRot + _rot;
            transform.localScale = new Vector3(_homeScale.x * _scale.x, _homeScale.y * _scale.y, _homeScale.z * _scale.z);
            if (image != null)
            {
                image.color = _color;
            }
            if (_addImage != null)
            {
                _addImage.color = _color;
            }
        }

        /// <summary>
        /// A null transform keeps the current values.
        /// </summary>
        private void SetTransform(ViewTransformData t)
        {
            if (t != null)
            {
                _pos = t.position;
                _rot = t.rotation;
                _scale = t.scale;
            }
        }

        /// <summary>Start state of the data, or with end true the state after its last move step.</summary>
        private void Place(ViewImageData d, bool end)
        {
            // Colour resets to white. With end set, each step's transform and colour overwrite in
            // list order, so the last step that carries one wins. Null steps are skipped.
            SetTransform(d.transform);
            _color = Color.white;
            if (end && d.moveData != null)
            {
                foreach (var m in d.moveData)
                {
                    if (m == null) continue;
                    SetTransform(m.transform);
                    if (m.color != null) _color = m.color.ToColor();
                }
            }
            Apply();
        }

        #region image
        /// <summary>
        /// Shows the data: placed at its start state, or at its end state when skip is set, and
        /// its image loaded (again even if unchanged when force is set). Disabled data hides.
        /// </summary>
        public void updateSpriteData(ViewImageData d, bool force, bool skip)
        {
            // A false return means the object was hidden, so nothing is loaded.
            if (!SetData(d, skip))
            {
                return;
            }
            // When inactive, the data is kept for OnEnable; calling again before enabling replaces
            // it.
            if (isActiveAndEnabled)
            {
                StartCoroutine(LoadImages(d, force));
            }
            else
            {
                _pending = d;
                _pendingForce = force;
            }
        }

        /// <summary>Same as updateSpriteData, finishing when the images are loaded.</summary>
        public IEnumerator IEUpdateSpriteData(ViewImageData d, bool force, bool skip)
        {
            if (SetData(d, skip))
            {
                // Runs the load inside the caller's coroutine, so the caller resumes only after
                // the sprites are set or the load is dropped.
                yield return LoadImages(d, force);
            }
        }

        private bool SetData(ViewImageData d, bool skip)
        {
            if (d == null || !d.enable)
            {
                Hide();
                return false;
            }
            // Tweens are stopped before placing, so a running track cannot overwrite the new start
            // values on the next Update.
            stopTween();
            Place(d, skip);
            return true;
        }

        private IEnumerator LoadImages(ViewImageData d, bool force)
        {
            // Taken before any wait, so a request that starts later wins even if this one finishes
            // last.
            var serial = ++_loadSerial;
            if (image == null)
            {
                yield break;
            }

            // Starts from the current sprite, so an unchanged name keeps it without loading.
            var main = image.sprite;
            var mainName = d.image ?? string.Empty;
            if (force || mainName != _imageName)
            {
                // On a forced or changed name the sprite is cleared first; an empty name loads
                // nothing and ends with the image disabled.
                main = null;
                if (mainName.Length > 0)
                {
                    yield return LoadSprite(mainName, s => main = s);
                }
            }

            Sprite add = _addImage != null ? _addImage.sprite : null;
            var addName = d.addimage ?? string.Empty;
            if (force || addName != _addName)
            {
                add = null;
                if (addName.Length > 0)
                {
                    yield return LoadSprite(addName, s => add = s);
                }
            }

            // Ensures that only the most recent request alters the shown sprites.
            if (serial != _loadSerial)
            {
                // A newer request (or Hide) came in while loading.
                yield break;
            }

            _imageName = mainName;
            image.sprite = main;
            // The image is enabled only when a sprite was found.
            image.enabled = main != null;

            _addName = addName;
            // The added image is created only when there is a sprite to show; once made it is
            // reused and only disabled when empty.
            if (add != null && _addImage == null)
            {
                var go = new GameObject("AddImage", typeof(RectTransform));
                go.transform.SetParent(transform, false);
                _addImage = go.AddComponent<Image>();
            }
            if (_addImage != null)
            {
                _addImage.sprite = add;
                _addImage.enabled = add != null;
            }
            // Applies the current colour and transform, so a new added image matches the main one.
            Apply();
        }

        public static IEnumerator LoadSprite(string path, Action<Sprite> result)
        {
            // Waits on the asset bundle receiver and tries a Sprite first. Failing that, it wraps
            // a Texture2D in a sprite covering the whole texture with a centred pivot. result gets
            // null when neither loads.
            var rec = AssetLoad.GetAssetBundleReceiver(path);
            yield return rec;
            var sp = AssetLoad.Load<Sprite>(rec);
            if (sp == null)
            {
                var tex = AssetLoad.Load<Texture2D>(rec);
                if (tex != null)
                {
                    sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }
            if (sp != null)
            {
                sp.name = AdvDataControlSystem.LogName(path);
            }
            result(sp);
        }

        /// <summary>Hides the images (a load still running is dropped).</summary>
        public void Hide()
        {
            // Raising the serial makes any running load skip its result; the pending load is
            // dropped too.
            _loadSerial++;
            _pending = null;
            stopTween();
            _imageName = string.Empty;
            _addName = string.Empty;
            if (image != null)
            {
                image.sprite = null;
                image.enabled = false;
            }
            if (_addImage != null)
            {
                _addImage.sprite = null;
                _addImage.enabled = false;
            }
        }

        /// <summary>Hides and puts the object back where it sits in the scene.</summary>
        public void Clear()
        {
            // Besides hiding, it clears the relative values so Apply puts the object back on its
            // home transform. Offset goes through the property, which marks dirty.
            Hide();
            _pos = new Vector3(0f, 0f, 0f);
            _rot = new Vector3(0f, 0f, 0f);
            _scale = new Vector3(1f, 1f, 1f);
            _color = Color.white;
            offset = new Vector3(0f, 0f, 0f);
            Apply();
        }

        /// <summary>The one entry of the list for layer id (the last one if listed twice), or null.</summary>
        public static ViewImageData FindData(List<ViewImageData> data, int id)
        {
            // Scans the whole list and keeps overwriting r, so the last matching entry is
            // returned. Null entries are skipped.
            ViewImageData r = null;
            if (data != null)
            {
                foreach (var d in data)
                {
                    if (d != null && d.id == id)
                    {
                        r = d;
                    }
                }
            }
            return r;
        }
        #endregion

        #region tween
        /// <summary>
        /// The track runs only for a non-empty list; capturing here makes the first step start from
        /// the current values.
        /// </summary>
        private void Begin(Track t, List<ViewMoveData> steps)
        {
            t.steps = steps;
            t.index = 0;
            t.time = 0f;
            t.active = steps != null && steps.Count > 0;
            Capture(t);
        }

        private void Capture(Track t)
        {
            t.pos = _pos;
            t.rot = _rot;
            t.scale = _scale;
            t.color = _color;
        }

        /// <summary>
        /// Example: a step with moveTime 2 after 0.5 s of frames gives r = 0.25. A null step or
        /// moveTime 0 gives r = 1, ending the step in one frame. Time left over past the end is not
        /// carried into the next step.
        /// </summary>
        private void Step(Track t, bool move)
        {
            if (!t.active)
            {
                return;
            }
            var s = t.steps[t.index];
            t.time += Time.deltaTime;
            var r = (s != null && s.moveTime > 0f) ? Mathf.Clamp01(t.time / s.moveTime) : 1f;
            Lerp(t, s, r, move);
            _dirty = true;
            if (r >= 1f)
            {
                t.index++;
                t.time = 0f;
                // The reached values become the start of the next step, so consecutive steps chain
                // without jumping.
                Capture(t);
                if (t.index >= t.steps.Count)
                {
                    t.active = false;
                }
            }
        }

        /// <summary>
        /// Straight per-component interpolation from the captured start. Rotation blends Euler
        /// angles as numbers, so 350 to 10 turns back through 180. A step without a transform or
        /// colour leaves that track's values as they are.
        /// </summary>
        private void Lerp(Track t, ViewMoveData s, float r, bool move)
        {
            if (s == null)
            {
                return;
            }
            if (move && s.transform != null)
            {
                _pos = t.pos + (s.transform.position - t.pos) * r;
                _rot = t.rot + (s.transform.rotation - t.rot) * r;
                _scale = t.scale + (s.transform.scale - t.scale) * r;
            }
            if (!move && s.color != null)
            {
                var c = s.color.ToColor();
                _color = new Color(
                    t.color.r + (c.r - t.color.r) * r,
                    t.color.g + (c.g - t.color.g) * r,
                    t.color.b + (c.b - t.color.b) * r,
                    t.color.a + (c.a - t.color.a) * r);
            }
        }

        private void Complete(Track t, bool move)
        {
            if (!t.active)
            {
                return;
            }
            // Each remaining step is applied fully from the values the step before left, giving
            // the same end as playing them out.
            for (var i = t.index; i < t.steps.Count; i++)
            {
                Capture(t);
                Lerp(t, t.steps[i], 1f, move);
            }
            t.active = false;
            // Applied at once rather than waiting for LateUpdate.
            Apply();
        }

        /// <summary>Moves through d.moveData from the current state.</summary>
        public void setMoveTween(ViewImageData d)
        {
            if (d != null)
            {
                Begin(_move, d.moveData);
            }
        }

        /// <summary>Tints through the colours of d.moveData from the current colour.</summary>
        public void setColorTween(ViewImageData d)
        {
            if (d != null)
            {
                Begin(_tint, d.moveData);
            }
        }

        public void setCamMoveTween(ViewImageData d)
        {
            // The camera path uses the same move track as any layer.
            setMoveTween(d);
        }

        /// <summary>Places at the end state of d at once.</summary>
        public void setData2Transform(ViewImageData d)
        {
            stopTween();
            if (d != null)
            {
                Place(d, true);
            }
        }

        /// <summary>Places at the start state of d, from where setCamMoveTween moves on.</summary>
        public void updateCam2Transform(ViewImageData d)
        {
            stopTween();
            if (d != null)
            {
                Place(d, false);
            }
        }

        /// <summary>Stops the moves where they are.</summary>
        public void stopTween()
        {
            // Values stay where the last Update left them, and those were already marked dirty for
            // LateUpdate.
            _move.active = false;
            _tint.active = false;
        }

        /// <summary>Ends the moves at once at their last step.</summary>
        public void stopTweenNext()
        {
            // Move before tint; each is a no-op when its track is not running.
            Complete(_move, true);
            Complete(_tint, false);
        }
        #endregion
    }
}
