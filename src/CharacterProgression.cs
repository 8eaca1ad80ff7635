/*
 * Tracks a character's level and turns each level gained into Attributes changes. Every level adds
 * one point of maximum hp and sp and some damage shift, taken from the damage table and, past the
 * table, one point every third level. LevelUp moves one level at a time, SetLevel applies a whole
 * level at once, and KeepLevel applies only the difference between two levels; all three use the
 * same damage rule. Awake must run first, since each of them goes through the cached Attributes.
 */
using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class CharacterProgression : MonoBehaviour, IPersistent {
		public static int MAX_LEVEL = 11;
		public static string KEY = "character progression";

		public int level;
		protected Attributes stats;

		/// <summary>
		/// Damage shift gained on reaching the level used as index; indexes 2, 5, 8 and 10 give a
		/// point, so levels 0 to 10 add up to 4.
		/// </summary>
		public int[] damage = { 0, 0, 1, 0, 0, 1, 0, 0, 1, 0, 1 };
		public string[] ranks = { 
			"MIGHTY ENTITY", "MIGHTY ENTITY", "MIGHTY ENTITY",
			"MIGHTY ENTITY", "MIGHTY ENTITY", "MIGHTY ENTITY",
			"MIGHTY ENTITY", "MIGHTY ENTITY", "MIGHTY ENTITY",
			"MIGHTY ENTITY", "MIGHTY ENTITY"};

		void Awake() {
			this.stats = GetComponent<Attributes> ();
		}


		public virtual void LevelUp() {
			this.level++;

			this.stats.hp.ChangeMax(1);
			this.stats.sp.ChangeMax(1);

			if (this.level < this.damage.Length)
				this.stats.damage.shift += this.damage[this.level];
			// for levels greater than 11, damage increases every third level
			else if (this.level % 3 == 0)
				this.stats.damage.shift++;

			// The rank is looked up by the new level; past the table, listeners get an empty
			// string.
			SendMessage ("OnNextRank", (this.level < ranks.Length ? ranks [this.level] : string.Empty));
		}

		public void SetLevel(int level) {
			SetLevel (level, true);
		}

		/// <summary>
		/// Adds level to maximum hp and sp, plus the summed damage of levels 0 to level, so it
		/// expects stats with no level applied yet. Example: level 13 gives 4 from the table plus 1
		/// for level 12, a shift of 5.
		/// </summary>
		public void SetLevel(int level, bool assignAbilities) {
			this.level = level;

			this.stats.hp.ChangeMax (level);
			this.stats.sp.ChangeMax (level);

			int totalDamage = 0;
			// The same per-level rule as LevelUp and KeepLevel: the table, then every third level
			// beyond it.
			for (int i = 0; i <= level; i++) {
				if (i < this.damage.Length)
					totalDamage += this.damage [i];
				else if (i % 3 == 0)
					totalDamage++;
			}
			this.stats.damage.shift += totalDamage;

			if (assignAbilities)
				SelectAbilities (false);
		}

		public int KeepLevel(int newLevel) {
			if (newLevel != this.level) {
				int increment = newLevel - this.level;

				this.stats.hp.ChangeMax (increment);
				this.stats.sp.ChangeMax (increment);

				int totalDamage = 0;
				// Only levels above the current one are summed; for a lower newLevel the range is
				// empty, so only the hp and sp maxima move.
				for (int i = this.level + 1; i <= newLevel; i++) {
					if (i < this.damage.Length)
						totalDamage += this.damage [i];
					else if (i % 3 == 0)
						totalDamage++;
				}
				this.stats.damage.shift += totalDamage;

				this.level = newLevel;

				return increment;
			}
			return 0;
		}

		public void SelectAbilities(bool incremental) {
			Ability[] abilities = GetComponent<ActionPool> ().GetAbilities ();
			int unlocked = 0;
			// For each upgradable ability already learned, counts how many actorMinLevel entries
			// the actor's level reaches, stopping at the first one it does not reach.
			for (int i = 0; i < abilities.Length; i++) {
				Ability a = abilities [i];
				if (a.upgradable && a.level != 0) {
					for (int j = 0; j < a.actorMinLevel.Length; j++) {
						if (this.level < a.actorMinLevel [j])
							break;
						unlocked++;
					}
				}
			}
			int points = Mathf.Min(incremental ? 1 : this.level, unlocked);
			int iterations = 0;
			while (points > 0) {
				// this should never happen - unless all abilities are at level three, in which case this method shouldn't be called
				if (++iterations > 100) {
					Debug.LogWarning ("could not allocate ability points");
					break;
				}
				int index = UnityEngine.Random.Range(0, abilities.Length);
				// An upgrade needs the actor to meet the threshold for the ability's next level;
				// the 100-try cap ends the loop when random picks keep failing.
				if (abilities [index].upgradable && abilities [index].level < Ability.MAX_LEVEL && this.level >= abilities [index].actorMinLevel [abilities [index].level + 1]) {
					abilities [index].level++;
					points--;
				}
			}
		}

		/** Hōō Omamori extra number of abilities **/
		public int AbilityScalingNumber() {
			// Integer division: level 11 gives 1, level 14 gives 2, and anything up to 10 gives 0.
			return Mathf.Max(0, (this.level - 8) / 3);
		}

		public void SaveToDictionary(Dictionary<string, object> dictionary) {
			dictionary.Add (CharacterProgression.KEY, this.level);
		}

		public void LoadFromDictionary(Dictionary<string, object> dictionary) {
			// Only the level is restored; hp, sp and damage are not recomputed here.
			this.level = (int)dictionary [CharacterProgression.KEY];
		}
	}
