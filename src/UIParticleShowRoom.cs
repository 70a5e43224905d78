/*
 * A test scene for previewing skill effects. Start spawns two role prefabs ten units apart, facing
 * each other, and Update orbits the main camera around their midpoint using mouse drag and the
 * scroll wheel. The buttons rebuild each role's appearance from the input fields. Play builds six
 * SkillEffect slots from the UI rows and starts the attack. After hitDuration it can send a
 * temporary object carrying the Object-timed particles to the target. The hit on the target plays
 * last.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIParticleShowRoom : MonoBehaviourEx
{
	public float cameraRotation = 0f;

	public RoleController player;
	public UIInput input_Player_Animator;
	public UIInput input_Player_Body;
	public UIInput input_Player_Face;
	public UIInput input_Player_Hair;
	public UIInput input_Speed = null;
	public UIPopupList popupList_Weapon;
	public UIPopupList popupList_Action;

	public RoleController target;
	public UIInput input_Target_Animator;
	public UIInput input_Target_Body;
	public UIInput input_Target_Face;
	public UIInput input_Target_Hair;

	public float hitDuration = 0.5f;
	public float flyDuration = 1.0f;

	public float cameraDistance = 11f;
	public float cameraAngle = 1f;
	public float cameraSpeed = 1f;

	/// <summary>
	/// Row i across all these six-element arrays describes effects[i]; Play reads indices 0–5 of
	/// each, so every element must be assigned.
	/// </summary>
	public UIInput[] input_Particle = new UIInput[6];
	public UIInput[] input_Sound = new UIInput[6];
	public UIPopupList[] popupList_Timing = new UIPopupList[6];
	public UIToggle[] toggle_Body = new UIToggle[6];
	public UIToggle[] toggle_Head = new UIToggle[6];
	public UIToggle[] toggle_Weapon = new UIToggle[6];
	public UIToggle[] toggle_Floor = new UIToggle[6];
	public UIToggle[] toggle_LeftHand = new UIToggle[6];
	public UIToggle[] toggle_RightHand = new UIToggle[6];
	public UIToggle[] toggle_LeftFoot = new UIToggle[6];
	public UIToggle[] toggle_RightFoot = new UIToggle[6];
	SkillEffect[] effects = new SkillEffect[6];

	EWeapon weapon;

	Vector3 lastMousePosition;

	void Start()
	{
		player = RoleController.MakePrefab().GetComponent<RoleController>();
		target = RoleController.MakePrefab().GetComponent<RoleController>();

		player.transform.position = new Vector3(-5.0f, 0.0f, 0.0f);
		target.transform.position = new Vector3(5.0f, 0.0f, 0.0f);
		player.transform.localScale = Vector3.one;
		target.transform.localScale = Vector3.one;
		player.transform.LookAt(target.transform);
		target.transform.LookAt(player.transform);
		player.gravityActive = false;
		target.gravityActive = false;
		player.gameObject.SetActive(true);
		target.gameObject.SetActive(true);
	}

	void Update()
	{
		// Each scroll unit changes the distance by 3; scrolling up brings the camera closer.
		cameraDistance -= Input.GetAxis("Mouse ScrollWheel") * 3f;

		// The press records the start point, and each held frame then applies only the movement
		// since the last frame.
		if (Input.GetMouseButtonDown(0))
			lastMousePosition = Input.mousePosition;
		else if (Input.GetMouseButton(0))
		{
			// Example: dragging 20 px to the right gives -20 × 0.1, so the rotation grows by 2
			// degrees.
			cameraRotation -= (lastMousePosition.x - Input.mousePosition.x) * 0.1f;
			cameraAngle += (lastMousePosition.y - Input.mousePosition.y) * 0.1f;
			lastMousePosition = Input.mousePosition;
		}

		float height = 3.5f;
		// With roles at x = -5 and x = 5, look is (0, 1.75, 0): the midpoint raised by half the
		// role height.
		Vector3 look = (player.position + target.position) * 0.5f + Vector3.up * height * 0.5f;
		// The pitch (cameraAngle) and yaw (cameraRotation) turn the back vector, which is then
		// scaled out to cameraDistance from the look point.
		Vector3 eye = look + (Quaternion.Euler(cameraAngle, cameraRotation, 0.0f) * Vector3.back) * cameraDistance;
		// Lerping by cameraSpeed × deltaTime eases the camera toward eye each frame instead of
		// snapping to it.
		Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, eye, cameraSpeed * Time.deltaTime);
		Camera.main.transform.LookAt(look);
	}

	public void UpdatePlayer_OnClick()
	{
		if (player == null)
			return;
		if (player.appearance == null)
			player.appearance = new Appearance();
		player.appearance.height = 3.5f;
		player.appearance.radius = 0.8f;
		// Field text is parsed with ToInt, then narrowed by the cast to the appearance field's
		// type.
		player.appearance.animator = (byte)input_Player_Animator.value.ToInt();
		player.appearance.bodyMesh = (ushort)input_Player_Body.value.ToInt();
		player.appearance.faceMesh = (ushort)input_Player_Face.value.ToInt();
		player.appearance.hairMesh = (ushort)input_Player_Hair.value.ToInt();
		player.appearance.weapon = weapon;
		// Only these four weapons set hand meshes; any other weapon value keeps the meshes from
		// before.
		switch (weapon)
		{
			case EWeapon.Knife:
				player.appearance.mainHandMesh = 11001;
				player.appearance.offHandMesh = 0;
				break;

			case EWeapon.Sword:
				player.appearance.mainHandMesh = 12001;
				player.appearance.offHandMesh = 0;
				break;

			case EWeapon.Fist:
				player.appearance.mainHandMesh = 14005;
				player.appearance.offHandMesh = 0;
				break;

			case EWeapon.Stick:
				player.appearance.mainHandMesh = 13002;
				player.appearance.offHandMesh = 0;
				break;
		}
		player.InitAppearance();
	}

	public void Weapon_OnChange()
	{
		// Each popup label selects an EWeapon; an unmatched label keeps the previous weapon, and
		// the player is still rebuilt.
		switch (popupList_Weapon.value)
		{
			case "刀":
				weapon = EWeapon.Knife;
				break;

			case "劍":
				weapon = EWeapon.Sword;
				break;

			case "拳":
				weapon = EWeapon.Fist;
				break;

			case "棍":
				weapon = EWeapon.Stick;
				break;
		}
		UpdatePlayer_OnClick();
	}

	public void UpdateTarget_OnClick()
	{
		// Unlike UpdatePlayer_OnClick, there is no check for a null target.
		if (target.appearance == null)
			target.appearance = new Appearance();

		target.appearance.height = 3.5f;
		target.appearance.radius = 0.8f;
		target.appearance.animator = (byte)input_Target_Animator.value.ToInt();
		target.appearance.bodyMesh = (ushort)input_Target_Body.value.ToInt();
		target.appearance.faceMesh = (ushort)input_Target_Face.value.ToInt();
		target.appearance.hairMesh = (ushort)input_Target_Hair.value.ToInt();
		target.InitAppearance();
	}

	public void Play_OnClick()
	{
		player.modelController.Battle = true;
		// Battle mode is set before the coroutine starts the attack.
		CoroutineMgr.StartCoroutineEx(Play());
	}

	public IEnumerator Play()
	{
		// Set when any row picks the flying-object timing, so that the projectile phase runs.
		bool shwoFlyObject = false;
		for (int i = 0; i < 6; i++)
		{
			effects[i].particleId = (ushort)input_Particle[i].value.ToInt();
			// An unmatched label keeps the timing that slot held from an earlier Play, because
			// effects is reused.
			switch (popupList_Timing[i].value)
			{
				case "集氣":
					effects[i].timing = ESkillEffectTiming.Spell;
					break;

				case "動作":
					effects[i].timing = ESkillEffectTiming.ActionStart;
					break;

				case "技能":
					effects[i].timing = ESkillEffectTiming.ActionHit;
					break;

				case "受擊":
					effects[i].timing = ESkillEffectTiming.Hurt;
					break;

				case "飛行物":
					effects[i].timing = ESkillEffectTiming.Object;
					shwoFlyObject = true;
					break;
			}
			effects[i].particlePart.Body = toggle_Body[i].value;
			effects[i].particlePart.Head = toggle_Head[i].value;
			effects[i].particlePart.Weapon = toggle_Weapon[i].value;
			effects[i].particlePart.Floor = toggle_Floor[i].value;
			effects[i].particlePart.LeftHand = toggle_LeftHand[i].value;
			effects[i].particlePart.RightHand = toggle_RightHand[i].value;
			effects[i].particlePart.LeftFoot = toggle_LeftFoot[i].value;
			effects[i].particlePart.RightFoot = toggle_RightFoot[i].value;
			effects[i].soundId = (ushort)input_Sound[i].value.ToInt();
			effects[i].ignoreHide = false;
		}
		// Convert.ToSingle throws if the speed text is not a number, and then no effect plays.
		player.modelController.Attack((byte)popupList_Action.value.ToInt(), effects, animatorSpeed: Convert.ToSingle(input_Speed.value));
		yield return new WaitForSeconds(hitDuration);
		if (shwoFlyObject == true)
		{
			// The temporary object starts at the player, faces the target and carries every
			// Object-timed particle. It moves linearly over flyDuration and is destroyed once that
			// wait ends.
			GameObject flyObject = new GameObject("FlyObject");
			flyObject.transform.position = player.position;
			flyObject.transform.localScale = Vector3.one;
			flyObject.transform.LookAt(target.transform);
			for (int i = 0; i < effects.Length; i++)
				if (effects[i].timing == ESkillEffectTiming.Object)
					Effect.Play(effects[i].particleId, true, flyObject.transform);
			flyObject.transform.DOMove(target.position, flyDuration).SetEase(Ease.Linear);

			yield return new WaitForSeconds(flyDuration);
			Destroy(flyObject);
		}
		// The hit reaction always comes last, after hitDuration and any flight time, and gets the
		// full effects array.
		target.modelController.Hit(effects, false);
	}
}
