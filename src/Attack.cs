/*
 * Models one attack and resolves it against a defender. Perform broadcasts OnAttack to the
 * attacker, lets the defender return a possibly modified attack through Defend, and resolves that
 * attack. Resolution compares to-hit with evasion, subtracts armour from base damage with a floor
 * of zero, writes a log line in which actors the player cannot see are named "something", and
 * passes the resulting Info to defender.TakeDamage.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Attack {
    public enum DamageType { Physical, Other }
    public enum DamageSource { EnemyDamage, LevelEffectDamage, HungerDamage }
    public class Info {
        /// <summary>
        /// One shared instance is returned for every miss, so any change to its fields affects all
        /// later misses.
        /// </summary>
        public static Info Miss = new Info(false, 0);

        public bool hit;
        public int damage;
        public DamageType damageType;
        public DamageSource damageSource;

        public Info(bool hit, int damage) {
            this.hit = hit;
            this.damage = damage;
            this.damageType = DamageType.Physical; // Default to physical
            this.damageSource = DamageSource.EnemyDamage; // Default to EnemyDamage
        }

        public static Info Hit(int damage, DamageType damageType, DamageSource damageSource) {
            Info result = new Info(true, damage);
            result.damageType = damageType;
            result.damageSource = damageSource;
            return result;
        }
    }

    public static int MAX_TO_HIT = 100;
    public static int MAX_EVASION = 100;
    private static Dice baseToHit = new Dice(1, 30);

    public int baseDamage;
    public int toHit;
    /// <summary>
    /// No constructor sets evasion or armour, so they stay 0 unless set on this attack or on the
    /// one Defend returns.
    /// </summary>
    public int evasion;
    public int armour;
    public bool ranged;

    // Defines the properties specific to the attack
    // i.e. it's attack type, resistance type, etc..
    public DamageType damageType;

    public Attack(int baseDamage, int toHit, bool ranged) {
        Init(baseDamage, toHit, ranged, DamageType.Physical);
    }

    public Attack(int baseDamage, int toHit) {
        Init(baseDamage, toHit, false, DamageType.Physical);
    }

    public Attack(int baseDamage, int toHit, DamageType damageType) {
        Init(baseDamage, toHit, false, damageType);
    }

    private void Init(int baseDamage, int toHit, bool ranged, DamageType damageType) {
        this.baseDamage = baseDamage;
        // Rolled once at construction, so reusing one Attack repeats the same to-hit.
        this.toHit = baseToHit.Roll() + toHit;
        this.ranged = ranged;
        this.damageType = damageType;
    }

    /// <summary>
    /// A null attacker is allowed; with a null defender nothing is resolved and Miss is returned.
    /// </summary>
    public Info Perform(IAction action, Actor attacker, Actor defender) {

        if (attacker != null) {
            attacker.BroadcastMessage("OnAttack", this, SendMessageOptions.DontRequireReceiver);
        }

        if (defender != null) {
            Attack modifiedAttack = defender.Defend(this, attacker);
            return modifiedAttack._Perform(action, attacker, defender);
        }
        
        return Info.Miss;
    }

    private Info _Perform(IAction action, Actor attacker, Actor defender) {
        if (defender == null) {
            return Info.Miss;
        }

        string attackerName = string.Empty;
        bool attackerVisible = false;
        if (attacker != null) {
            attackerName = attacker.GetName();
            attackerVisible = attacker.visibility.playerVisible;
        }
        string defenderName = defender.GetName();
        bool defenderVisible = defender.visibility.playerVisible;

        // Names are hidden before any message is built, so the log does not name actors the player
        // cannot see.
        if (!attackerVisible) {
            attackerName = "something";
        }
        if (!defenderVisible) {
            defenderName = "something";
        }

        // Only when the player attacks and both names match after hiding is the defender shown as
        // "yourself".
        if (attackerName.Equals(defenderName) && attacker != null && attacker.brain.IsPlayer()) {
            defenderName = "yourself";
        }

        // Ties go to the defender: a to-hit of 20 against an evasion of 20 misses.
        if (toHit <= evasion) {
            if (attacker != null) {
                // A miss is logged when the defender is visible, or when the attacker is visible
                // and attacking in melee.
                if ((attackerVisible && !ranged) || defenderVisible) {
                    EventManager.TriggerEvent("log", new Dictionary<string, object> {
                        { "message", "_subject _verb _object." },
                        { "_subject", attackerName },
                        { "_verb", "miss|misses" },
                        { "_object", defenderName }
                    });
                }
            }
            return Info.Miss;
        }

        // For example, base damage 5 against armour 7 gives 0, which still counts as a hit and
        // uses the no-damage message.
        int damage = baseDamage - armour;
        if (damage < 0) {
            damage = 0;
        }

        string damageMessage = "_subject _verb _object for _damage damage.";
        if (damage == 0) {
            damageMessage = "_subject _verb _object, but _verb2 no damage.";
        }

        if (attacker != null) {
            if (attackerVisible || defenderVisible) {
                EventManager.TriggerEvent("log", new Dictionary<string, object> {
                    { "message", damageMessage },
                    { "_subject", attackerName },
                    { "_verb", "hit|hits" },
                    { "_object", defenderName },
                    { "_verb2", "do|does" },
                    { "_damage", damage.ToString() }
                });
            }
        }

        // The source is set to EnemyDamage here whatever the caller is.
        Info info = Info.Hit(damage, damageType, DamageSource.EnemyDamage);
        defender.TakeDamage(action, attacker, info);
        return info;
    }
}
