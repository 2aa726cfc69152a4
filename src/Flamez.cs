/*
 * Flame trap: a collider entering plays the trap clip and particles, then the trap stays inert
 * until some collider exits; GetPain returns DealtPain, which Player reads on entering a
 * Pain-tagged trigger.
 */
using UnityEngine;

public class Flamez : DealerOfPain {
    [SerializeField]
    private float FlameDuration = 1f;

    public AudioSource audioSource;
    public AudioClip trapClip;

    public ParticleSystem particles;

    private bool isTriggerable = true;

    void stopFlamez(){
        particles.Stop();
    }
    
    private void OnTriggerEnter(Collider other){
        if(isTriggerable == true){

            audioSource.PlayOneShot(trapClip);
            particles.Play();

            // Invoke finds stopFlamez by its string name, so renaming that method leaves the
            // particles running.
            Invoke("stopFlamez", FlameDuration);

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
