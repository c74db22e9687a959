/*
 * Repeatedly plays an Animator parameter on a cooldown: each time the timer runs out it fires the
 * trigger, or flips the bool, then restarts the timer from animationCooldown.
 */
using Sakura.Core;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ShowcaseAnimation : MonoBehaviour
{
    public bool isTrigger;
    public string parameterName;
    [Sakura.Core.Tools.RangedFloat(0f, 5f)]
    public Sakura.Core.Tools.RangedFloat animationCooldown;

    Animator animator;
    float internalTimer = 0f;

    void Start()
    {
        internalTimer = animationCooldown;
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // The firing frame does not count down, so each cycle lasts the cooldown plus about one
        // frame.
        if(internalTimer > 0f) internalTimer -= Time.deltaTime;
        else
        {
            internalTimer = animationCooldown;
            if(isTrigger) animator.SetTrigger(parameterName);
            else animator.SetBool(parameterName, !animator.GetBool(parameterName));
        }
    }
}
