/*
 * Power-up item spawned by BrickSkill. Show plays the matching animation and raises the item one
 * unit over half a second, after which it becomes eatable. Only a BIG item then starts walking,
 * using a CharacterController2D with game gravity capped at the game's minimum fall speed.
 * ChangeDirect reverses the walk and mirrors the sprite.
 */
using UnityEngine;
using DG.Tweening;
using Prime31;

public class Skill : BaseBehaviour {
	public SpriteRenderer spriteRenderer;
	[HideInInspector]
	public BrickSkill.SkillType skillType;
	private bool run;
	public Vector2 velocity = new Vector2(2f, 0f);
	private int direct = 1;
	private Vector2 normalScale;
	[HideInInspector]
	public bool eatAble = false;
	private CharacterController2D character;

	private void Awake () {
		// The scale is captured before any flip, so mirroring keeps the prefab's size.
		normalScale = transform.localScale;
		character = GetComponent<CharacterController2D> ();
	}

	public void DisplaySprite(BrickSkill.SkillType skillType) {
		if (skillType==BrickSkill.SkillType.BIG) {
			GetComponent<Animator> ().Play ("SkillBig");
		} else if (skillType==BrickSkill.SkillType.BULLET) {
			GetComponent<Animator> ().Play ("SkillBullet");
		} else if (skillType==BrickSkill.SkillType.STAR) {
			GetComponent<Animator> ().Play ("SkillStar");
		}
	}

	public void Show (BrickSkill.SkillType skillType) {
		SoundManager.PlaySound (ESound.ITEM_SHOW, false);
		this.skillType = skillType;
		DisplaySprite(skillType);
		transform.DOLocalMoveY(transform.localPosition.y + 1, 0.5f).OnComplete (()=>{
			eatAble = true;
			if (skillType==BrickSkill.SkillType.BIG) {
				run = true;
			}
		});
	}

	private void Update () {
		if (GameManager.game.state == GameState.PLAY && run) {
			Move ();
		}
	}

	protected virtual void Move () {
		if (character.isGrounded) {
			// Vertical speed resets on the ground so gravity does not build up while walking.
			velocity.y = 0;
		} else {
			velocity.y += GameManager.game.gravity * Time.deltaTime;
			if (velocity.y < GameManager.game.minVelocityY) {
				velocity.y = GameManager.game.minVelocityY;
			}
		}
		character.move (velocity * Time.deltaTime);
	}

	public virtual void ChangeDirect(EnemyChangeDirect changeDirect = null) {
		if(changeDirect != null) {
			// With a turn marker, the item only turns when it is moving toward the marker. Heading
			// right (1) while already to the marker's right is ignored, and the same applies
			// mirrored for left.
			if(direct == 1 && transform.position.x > changeDirect.transform.position.x) {
				return;
			} else if(direct == -1 && transform.position.x < changeDirect.transform.position.x) {
				return;
			}
		}
		direct = -direct;
		velocity.x = -velocity.x;
		transform.localScale = new Vector2(direct, 1)*normalScale;
	}
}
