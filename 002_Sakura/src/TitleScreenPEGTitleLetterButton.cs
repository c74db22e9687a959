/*
 * PlayAnimation plays the chosen Spine animation once on track 0, replacing what is there, and
 * plays the click-down sound. It relies on Awake having cached the SkeletonAnimation.
 */
using Spine.Unity;
using UnityEngine;
using Spine;
using Sakura.Core;

public class TitleScreenPEGTitleLetterButton : MonoBehaviour
{
    [SpineAnimation] [SerializeField] private string _animationToPlay;
    private SkeletonAnimation _thisSkeletonAnimation;

    private void Awake()
    {
        _thisSkeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    public void PlayAnimation()
    {
        _thisSkeletonAnimation.AnimationState.SetAnimation(0, _animationToPlay, false);
        Singleton<PEGPieceManager>.Instance.settings.clickDown.Play(Singleton<PEGPieceManager>.Instance.clickDownAudioSource);
    }
}
