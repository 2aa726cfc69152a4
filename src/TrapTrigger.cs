/*
 * Animated trap: a collider entering plays the trap clip and fires the Animator's Go trigger, then
 * the trap stays inert until some collider exits; GetPain returns DealtPain like the base.
 */
using UnityEngine;

public class TrapTrigger : DealerOfPain {



    public AudioSource audioSource;
    public AudioClip trapClip;
    
    public Animator animator;
    
    private bool isTriggerable = true;

    private void OnTriggerEnter(Collider other){
        if(isTriggerable == true){

            audioSource.PlayOneShot(trapClip);
            animator.SetTrigger("Go");

            isTriggerable = false;
        }
    }

    public override float GetPain() {
        return DealtPain;
    }

    private void OnTriggerExit (Collider other) {
        isTriggerable = true;
    }
}
