using System.Collections;

using UnityEngine;

public partial class Stage
{
	/// <summary>
	/// Second half of ChangeStage, run as a coroutine tied to this stage (a newer ChangeStage stops
	/// it). On a stage or zone change the scene loads first and then the plant placed on it; then
	/// the camera takes the stage's view, the roles already there settle on the new floor, the
	/// stage's music starts and the stage opens for play. A town opens the main screen, the joystick
	/// and the HUD, the role creation stage its screen; a battle stage opens its screens from
	/// Update. Last the loading mask closes, which also tells the server that the stage has loaded.
	/// </summary>
	private IEnumerator LoadStage(StageData stageData, bool stageChange, bool zoneChange)
	{
		if (stageChange || zoneChange)
		{
			RMS.LoadSceneAsync(sceneId, this);
			while (RMS.loadingScene)
				yield return null;

			PlantController.current.LoadPlantAsync(plantId, this);
			while (PlantController.loadingPlant)
				yield return null;
		}

		cameraAngle = stageData.cameraAngle;
		cameraRotation = stageData.cameraRotation;
		cameraDistance = stageData.cameraDistance;
		cameraView = stageData.cameraView;
		CameraController.Inst.SetCamera(cameraAngle, cameraRotation, cameraDistance, cameraView, CameraController.LookOffset_ZoomOut);
		Effect.SetCamera(CameraController.Inst.camera);

		if (roleArray != null)
		{
			for (int i = 0; i < roleArray.Count; ++i)
				roleArray[i].OnStageLoadEnd();
		}
		UpdateQuality(Singleton<Setting>.Inst.quality);

		finished = false;
		state = EStageState.Normal;

		if (stageData.BGM != 0)
			Audio.PlayMusic(stageData.BGM);

		if (kind == EStage.Town)
		{
			UIs.OpenUI<UIMain>();
			UIs.OpenUI<UIJoystick>();
			UIs.OpenUI<UIHUD>();
		}
		else if (kind == EStage.CreateRole)
			UIs.OpenUI<UICreateRole>();

		if (stageChange || zoneChange)
			CloseLoadStageMask();
	}
}
