/*
 * Drives a character's animator. DanceTheNightAway sets the "dance" flag, a mouse press on the
 * character's collider fires "poke", and both skip a missing animator.
 */
using UnityEngine;

namespace Briteto
{
  public class PartyCharacter : MonoBehaviour
  {
    public Animator CharacterAnimator;

    public void DanceTheNightAway()
    {
        if (CharacterAnimator != null)
        {
            CharacterAnimator.SetBool("dance", true);
        }
    }

    public void OnMouseDown()
    {
        if(CharacterAnimator != null)
        {
            CharacterAnimator.SetTrigger("poke");
        }
    }
  }
}
