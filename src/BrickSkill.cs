/*
 * Power-up block that yields one skill on its first head hit. It switches to the disabled sprite
 * and spawns a Skill child that rises out of it. A BIG block gives BULLET instead when the player
 * is already big, and it keeps that changed type.
 */
using UnityEngine;

public class BrickSkill : BaseBrick {
	public enum SkillType {
		BIG,
		BULLET,
		STAR
	}

	public SkillType skillType;
	public Sprite normalBlock;
	public Sprite disableBlock;
	public Skill skillPrefab;
	private bool used = false;
	private Skill guildSkill;

	public override void Start () {
		base.Start ();
		spriteRenderer.sprite = normalBlock;
	}

	public override void HandlerPlayerHeadCollision (Player player) {
		if (!used) {
			used = true;
			if (guildSkill!=null) {
				Destroy (guildSkill);
			}
			MoveBrick ();
			spriteRenderer.sprite = disableBlock;
			Skill skill = Instantiate (skillPrefab, transform);
			skill.transform.localScale = Vector3.one;
			skill.transform.localPosition = Vector3.zero;
			if (skillType==SkillType.BIG) {
				if (GameManager.game.player.isBig) {
					skillType = SkillType.BULLET;
				} else {
					skillType = SkillType.BIG;
				}
			}
			skill.Show (skillType);
			GameManager.game.UpdateScore (50);
		}
	}

	protected override void HaveEventHandlerShowHindenBlock () {
		// A used block stays unchanged when the show-hidden event arrives.
		if (used) {
			return;
		}
		if (guildSkill!=null) {
			return;
		}
		HandlerShowHidden ();
	}
}
