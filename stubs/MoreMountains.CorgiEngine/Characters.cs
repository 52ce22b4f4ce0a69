// Stand-in for the MoreMountains.CorgiEngine platformer framework's characters and damage: the
// player's behaviour and shooting, health that drops awards, the damage interface, contact damage,
// the shield bubble and the player's check point.
using System;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public interface CanTakeDamage
    {
        void TakeDamage(int damage, GameObject instigator);
    }

    [Serializable]
    public class CharacterBehaviorParameters
    {
        public int MaxHealth = 3;
        public int InitHealth = 3;
    }

    /// <summary>The player. At zero health it dies: the level's DieController takes over.</summary>
    public class CharacterBehavior : MonoBehaviour, ICharacterBehavior, CanTakeDamage
    {
        public CharacterBehaviorParameters defaultBehaviorParameters = new CharacterBehaviorParameters();
        public int Health;
        public GameObject shieldEffect;
        public bool isTesting;

        /// <summary>This run's parameters: the instance's own defaults, as no override is set.</summary>
        public CharacterBehaviorParameters BehaviorParameters { get; private set; }
        public bool IsDead { get; private set; }
        public Transform PlayerTransform => transform;

        protected virtual void Awake()
        {
            BehaviorParameters = defaultBehaviorParameters;
            Health = BehaviorParameters.InitHealth;
        }

        public void TakeDamage(int damage, GameObject instigator)
        {
            if (IsDead) return;
            Health -= damage;
            if (Health > 0) return;
            Health = 0;
            IsDead = true;
            DieController die = FindObjectOfType<DieController>();
            if (die != null) die.Die();
        }

        public void RespawnPlayerAfterDie()
        {
            IsDead = false;
        }
    }

    public class Weapon : MonoBehaviour { }

    public class CharacterShoot : MonoBehaviour, ICharacterShoot
    {
        public Weapon InitialWeapon;

        public Weapon CurrentWeapon { get; private set; }
        public int WeaponLevel { get; private set; }

        public void ChangeWeapon(Weapon newWeapon) => CurrentWeapon = newWeapon;

        public void ChangeLevelWeapon(int change) => WeaponLevel += change;

        /// <summary>Pushes the character back, against the way it faces.</summary>
        public void Forceback(float force)
        {
            CorgiController controller = GetComponent<CorgiController>();
            if (controller != null) controller.SetHorizontalForce(-Mathf.Sign(transform.localScale.x) * force);
        }
    }

    /// <summary>Damage that brings it to zero drops the award and takes the object out of play.</summary>
    public class Health : MonoBehaviour, CanTakeDamage
    {
        public int InitialHealth = 1;

        public int CurrentHealth { get; set; }

        protected virtual void OnEnable()
        {
            CurrentHealth = InitialHealth;
        }

        public virtual void TakeDamage(int damage, GameObject instigator)
        {
            if (CurrentHealth <= 0) return;
            if (HitCountController.Instance != null) HitCountController.Instance.GetHit();
            CurrentHealth -= damage;
            if (CurrentHealth > 0) return;
            CurrentHealth = 0;
            bool fromRight = instigator != null && instigator.transform.position.x > transform.position.x;
            SpawnAward(fromRight ? -1 : 1);
            gameObject.SetActive(false);
        }

        public virtual void SpawnAward(int direction) { }
    }

    public class GiveDamageToPlayer : MonoBehaviour
    {
        public int DamageToGive = 1;

        public void OnTriggerEnter2D(Collider2D collider)
        {
            if (!enabled) return;
            CharacterBehavior player = collider.GetComponent<CharacterBehavior>();
            if (player != null) player.TakeDamage(DamageToGive, gameObject);
        }
    }

    /// <summary>Shown for effectLength seconds, then hidden.</summary>
    public class ShieldBubbleEffect : MonoBehaviour
    {
        public float effectLength = 5f;

        float remaining;

        void OnEnable()
        {
            remaining = effectLength;
        }

        void Update()
        {
            remaining -= Time.deltaTime;
            if (remaining <= 0f) gameObject.SetActive(false);
        }
    }

    public class PlayerCheckPoint : MonoBehaviour
    {
        public Vector3 savePoint;
    }
}
