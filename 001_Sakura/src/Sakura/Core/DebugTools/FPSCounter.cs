/*
 * Shows a draggable on-screen window with the frame rate, coloured by how high it is. Update adds
 * each frame's instantaneous rate to a running sum and counts the frames. Every half second a
 * coroutine averages them, formats the text and picks a colour, then resets both counters. OnGUI
 * draws the window with the last formatted text on each GUI pass. The coroutine starts in Awake
 * and is stopped and restarted as the component is disabled and enabled.
 */
using System.Collections;
using System.Text;
using UnityEngine;

namespace Sakura.Core.DebugTools
{
	public class FPSCounter : MonoBehaviour 
	{
        private Coroutine _fps;
        private WaitForSeconds _wfs;

        private const float FREQUENCY = 0.5f;
        private const int FPS_NUMBER_OF_DECIMALS = 2;

        private StringBuilder _sb;
        private StringBuilder _formatSb;
        private float _accum = 0f;
        private int _frames = 0;
        private string _sFps = "";
        private Color _color;
        private GUIStyle _style;
        private Rect _startRect;

        private void Awake()
        {
            _wfs = new WaitForSeconds(FREQUENCY);
            _sb = new StringBuilder();
            _formatSb = new StringBuilder();
            _color = Color.white;
            _startRect = new Rect(10.0f, 10.0f, 75.0f, 30.0f);

            _fps = StartCoroutine(FPS());
        }

        private void OnEnable()
        {
            // Awake runs before the first OnEnable and has already set _fps, so this only restarts
            // the coroutine after OnDisable has cleared it.
            if (_fps == null)
            {
                _fps = StartCoroutine(FPS());
            }
        }

        private void OnDisable()
        {
            StopCoroutine(_fps);
            _fps = null;
        }

        private void Update()
        {
            // Rate scaled by timeScale: at timeScale 1 and 0.02 s per frame this adds 50, and at
            // timeScale 0 it adds 0.
            _accum += Time.timeScale / Time.deltaTime;
            ++_frames;
        }

        private void OnGUI()
        {
            // The style copies GUI.skin, which Unity only lets code read inside OnGUI, so it is
            // built lazily here.
            if (_style == null)
            {
                _style = new GUIStyle(GUI.skin.label)
                {
                    normal = { textColor = Color.white },
                    alignment = TextAnchor.MiddleCenter
                };
            }
            GUI.color = _color;
            // GUI.Window returns the rect after any drag, so storing it keeps the window where it
            // was dropped.
            _startRect = GUI.Window(0, _startRect, DrawWindow, "");
        }

        private IEnumerator FPS()
        {
            while (true)
            {
                float fps = _accum / _frames;
                _formatSb.Clear();
                // Uses the two-string Append extension to build "f2", so an average of 59.876 is
                // shown as "59.88".
                _formatSb.Append("f", Mathf.Clamp(FPS_NUMBER_OF_DECIMALS, 0, 10).ToString());
                _sFps = fps.ToString(_formatSb.ToString());

                // Change color when it goes above thresholds
                _color = (fps >= 30) ? Color.green : ((fps > 10) ? Color.yellow : Color.red);

                _accum = 0f;
                _frames = 0;
                yield return _wfs;
            }
        }

        private void DrawWindow(int windowID)
        {
            _sb.Clear();
            _sb.Append(_sFps, " FPS");
            GUI.Label(new Rect(0, 0, _startRect.width, _startRect.height), _sb.ToString(), _style);
            // Any point inside the window starts a drag, because the drag rect is clipped to the
            // window.
            GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
        }
    }
}
