// Stand-in for Spine.Unity's SkeletonAnimation, SkeletonDataAsset and SpineAnimation attribute
// (Spine-Unity runtime, Esoteric Software). SkeletonAnimation keeps an AnimationState, starts its
// AnimationName (on track 0, with `loop`) in Start, and advances it from Update by Time.deltaTime
// times timeScale. The placeholder skeleton data is given by the host through SkeletonDataAsset.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>Marks a string field as the name of a Spine animation (editor only).</summary>
    public class SpineAnimationAttribute : PropertyAttribute
    {
        public SpineAnimationAttribute(string startsWith = "", string dataField = "") { }
    }

    /// <summary>Holds the skeleton data (host-facing: add placeholder animations to <see cref="skeletonData"/>).</summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public SkeletonData skeletonData = new SkeletonData();

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return skeletonData;
        }
    }

    /// <summary>Plays skeleton animations (no drawing).</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [SerializeField] private string _animationName;
        public bool loop;
        public float timeScale = 1f;
        [System.NonSerialized] private AnimationState _state;

        /// <summary>The animation state (created on first use).</summary>
        public AnimationState state
        {
            get
            {
                if (_state == null)
                {
                    _state = new AnimationState(() => skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(true));
                }
                return _state;
            }
        }

        public AnimationState AnimationState
        {
            get { return state; }
        }

        /// <summary>The animation on track 0; setting it plays it (with <see cref="loop"/>).</summary>
        public string AnimationName
        {
            get
            {
                var current = state.GetCurrent(0);
                return current == null ? _animationName : current.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        private void Start()
        {
            if (!string.IsNullOrEmpty(_animationName) && state.GetCurrent(0) == null)
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
