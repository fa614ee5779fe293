/*
 * Base for anything with health. Every assignment to health, including the reset in Start, calls
 * the HealthChanged hook. Damage calls Die only on the hit that takes health from positive to zero
 * or below.
 */
using UnityEngine;

public abstract class HitAble : MonoBehaviour {

    [SerializeField] protected int defHealth;
    int _health;
    public int health {
        get {
            return _health;
        }
        set {
            _health = value;
            HealthChanged();
        }
    }

    protected bool death;
    [SerializeField]
    protected GameObject dieEffect = null;
    
    protected virtual void Start() {
        health = defHealth;
    }

    protected virtual void Damage(int x) {
        health -= x;
        // For example, health 3 and Damage(5) gives -2, and since 3 was above zero, Die runs. A
        // later Damage(1) gives -3 and does not call Die again.
        if (health <= 0 && health + x > 0) {
            Die();
        }
    }

    protected virtual void HealthChanged() {

    }

    public virtual void Die() {
        if (dieEffect) {
            ObjectPool.Instantiates(dieEffect, transform.position, transform.rotation);
        }
    }
    
}
