/*
 * Each private handler plays one sound from the PEGPieceManager singleton's settings through that
 * manager's matching audio source. The handlers keep no state and take no arguments. Each one
 * looks up the singleton twice per call.
 */
using Sakura.Core;
using UnityEngine;

public class TitleScreenPEGPieceAudioListener : CustomMonoBehaviour
{
    private void Slide_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.slide.Play(Singleton<PEGPieceManager>.Instance.slideAudioSource);
    }
    private void Click_Down_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickDown.Play(Singleton<PEGPieceManager>.Instance.clickDownAudioSource);
    }
    private void Click_Up_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickUp.Play(Singleton<PEGPieceManager>.Instance.clickUpAudioSource);
    }
    private void Click_Up_Light_SE()
    {
        Singleton<PEGPieceManager>.Instance.settings.clickUpLight.Play(Singleton<PEGPieceManager>.Instance.clickUpLightAudioSource);
    }
}
