/*
 * Chooses this monster's next action by priority. In a fight it checks, in order: vaporize, then a
 * hug when the target is adjacent and not frozen, then an icicle when a shooting line exists, then
 * winter when no snowpatch lies at the target or in sight. Each chosen action is initialised
 * before it is returned. Start caches the effect indices and ActiveEffects, which both decision
 * methods read.
 */
using UnityEngine;

public class YukiOnnaBrain : MonsterBrain {
	public GameObject freezing;
	public GameObject vaporized;
	public GameObject snowpatch;
	
	private int freezingEffectIndex;
	private int vaporizedEffectIndex;
	private int snowpatchEffectIndex;

	private ActiveEffects activeEffects;
	
	// Use this for initialization
	void Start () {
		freezingEffectIndex = StatusEffectIndex.GetIndex (freezing);
		vaporizedEffectIndex = StatusEffectIndex.GetIndex (vaporized);
		snowpatchEffectIndex = EffectIndex.GetIndex (snowpatch);
		activeEffects = GetComponent<ActiveEffects> ();
	}
	
	public override IAction GetInFightAction (Actor target) {
		int sp = actor.stats.sp.currentValue;
		float distToTarget = Vector3.Distance (actor.transform.position, target.transform.position);
		Ability[] abilities = actionPool.GetAbilities ();
		bool frozen = target.GetComponent<ActiveEffects> ().UnderEffect (freezingEffectIndex);
		
		// While vaporized, it returns a RestAction within distance 2 and null otherwise, skipping
		// every ability.
		if (activeEffects.UnderEffect(vaporizedEffectIndex)) {
			if (distToTarget < 2.0f) {
				return new RestAction ();
			} else {
				return null;
			}
		}
		
		Ability vaporize = abilities [3];
		VaporizeAnimated vaporizeAnim = actionPool.GetAction (4) as VaporizeAnimated;
		// The level >= 0 check comes first, so cost is never indexed with a negative level. The
		// action pool slots used here sit one above the matching ability slots.
		if (vaporize.level >= 0 && vaporize.cost [vaporize.level] <= sp && vaporize.activeCooldown == 0) {
			vaporizeAnim.Init (new object[]{});
			return vaporizeAnim;
		}
		
		Ability hug = abilities [1];
		FreezingHugAnimated hugAnim = actionPool.GetAction (2) as FreezingHugAnimated;
		// On whole-number positions, exact equality means only orthogonal neighbours qualify,
		// since a diagonal neighbour is about 1.414 away.
		if (hug.level >= 0 && hug.cost [hug.level] <= sp && distToTarget == 1.0f && !frozen) {
			hugAnim.Init (new object[]{TargetingPart.NOT_NEEDED});
			return hugAnim;
		}
		
		Ability icicle = abilities [0];
		ThrowIcicleAnimated iciAnim = actionPool.GetAction (1) as ThrowIcicleAnimated;
		if (icicle.level >= 0 && icicle.cost [icicle.level] <= sp && distToTarget > 1.0f &&
			Brezenham.CanMakeShootingLine (actor.transform.position, target.transform.position, actor.fov.size, actor.game.level)) {
			iciAnim.Init (new object[]{TargetingPart.NOT_NEEDED});
			return iciAnim;
		}
		
		EffectPile pile = actor.game.level.EffectsAt (target.transform.position);
		
		WinterAnimated winter = actionPool.GetAction (3) as WinterAnimated;
		if (winter.CanPerform (actor)) {
			if (pile == null || !pile.Contains (snowpatchEffectIndex)) {
				if (!actor.CanSeeEffect (snowpatchEffectIndex)) {
					winter.Init (new object[]{});
					return winter;
				}
			}
		}
		
		return null;
	}
	
	public override IAction GetWanderingAction () {
		if (activeEffects.UnderEffect(vaporizedEffectIndex)) {
			return null;
		}
		// There is about a 5% chance per call to try vaporizing, with the same level, cost and
		// cooldown checks as in a fight.
		if (Random.value < 0.05f) {
			Ability vaporize = actionPool.GetAbilities () [3];
			if (vaporize.level >= 0 && vaporize.cost [vaporize.level] <= actor.stats.sp.currentValue && vaporize.activeCooldown == 0) {
				AnimatedAction action = actionPool.GetAction (4);
				action.Init (new object[]{});
				return action;
			}
		}
		return null;
	}
}
