/*
 * Damage source whose virtual GetPain returns the inspector-set DealtPain, default 1.
 */
using UnityEngine;

public class DealerOfPain : MonoBehaviour {
    [SerializeField]
    protected float DealtPain = 1f;

    public virtual float GetPain() {
        return DealtPain;
    }
}
