/*
 * Forwards particle, smoke-visibility and death-animation calls to singleton controllers and to an
 * EnemyController.
 */
using UnityEngine;

public class AnimatorScript : MonoBehaviour
{
    public Transform intParticPos;
    public GameObject smokeAlienPartical;

    public void ParicalInstantiate()
    {
        // Help mode takes priority, then menu smoke spawned at intParticPos, otherwise the player
        // spawns it.
        if (GameKey.isHelpPlayable)
            HelpBoolean.instance.ParicalInstantiate();
        else if (PlayerController.Instance.enableMenuSmokePartical)
            SmokeParicalScript.instance.SmokeParicalInstantiateForUI(intParticPos.position);
        else
            PlayerController.Instance.ParicalInstantiate();
    }

    /// <summary>
    /// Zero hides the smoke object and any other value shows it; nothing happens when it is
    /// unassigned.
    /// </summary>
    public void SmokeParticalShowOrHide(int show)
    {
        if (smokeAlienPartical != null)
        {
            if (show == 0)
                smokeAlienPartical.gameObject.SetActive(false);
            else
                smokeAlienPartical.gameObject.SetActive(true);
        }
    }

    public void TakeScreenShot()
    {
    }

    public void DeathHitAnimationComplete()
    {
        PlayerController.Instance.PlayPlayerDeathByEmenyAnimation();
        // Requires intParticPos to carry an EnemyController.
        intParticPos.GetComponent<EnemyController>().EnableBloodPartical();
    }
}
