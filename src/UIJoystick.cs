/*
 * Turns a touch or left-mouse drag that starts on the joystick widget into camera-relative player
 * movement, and draws a floating stick under the finger while it does. A second finger pinches to
 * zoom the camera. Update reads input each frame and routes it to OnDragStart, OnDrag and
 * OnDragEnd. Those methods update the shared drag fields, and UpdateUI then places the sprites
 * from those fields. FixedUpdate sends the player's position to the server when it has changed, at
 * most once per broadcast interval. A tap either clicks a role under the pointer or walks the
 * player to the tapped ground point, and a talk button stays up only while its role is within
 * contact distance.
 */
using UnityEngine;

public class UIJoystick : UIController
{
  #region Property
  public UISprite sprite_JoystickBG;
  public UISprite sprite_Joystick;
  public UISprite sprite_Talk;
  public UIWidget widget_Joystick;
  #endregion

  #region Field
  /// <summary>
  /// Compared squared in OnDrag, so a press must travel more than 30 pixels (900 squared) before it
  /// counts as a drag.
  /// </summary>
  private const float minTouchMoveValue = 30.0f; // 最小觸發滑動像素值
  /// <summary>
  /// Overwritten every frame by UpdateScreenMetrics, so any value set in the inspector does not
  /// last.
  /// </summary>
  public float dragMagnitude; // 拖動的最大范圍
  public float screenClamp; // 偏移螢幕邊緣
  /// <summary>
  /// Screen centre, subtracted from screen positions to turn them into positions local to the
  /// centred UI.
  /// </summary>
  private Vector2 dragOffset = Vector2.zero; // (0, 0)點座標
  /// <summary>
  /// Static, so it can be read without an instance; it becomes true only after a drag passes the
  /// minimum distance.
  /// </summary>
  public static bool dragStart = false; // 開始拖動
  /// <summary>
  /// While true, Update skips all input and talk-range checks and only refreshes the sprites.
  /// </summary>
  public static bool teachLock;
  private Vector2 dragStartPosition = Vector2.zero; // 開始座標
  private Vector2 dragCurrentPos = Vector2.zero; // 當前座標
  private bool touch1Pressed; // 控制第一根手指點擊
  private bool touch2Pressed; // 控制第二根手指點擊
  /// <summary>
  /// Zero means no previous two-finger distance has been recorded yet.
  /// </summary>
  private float scaleMagnitude; // 緩存雙指差值
  private const float broadcastFrequency = 0.2f; // 广播频率
  private float lastBroadcastTime; // 上次广播時間
  private Vector3 lastBroadcastPosition = Vector3.zero;//上次广播位置
  private RoleController talkRole;//要對話的角色
  #endregion

  #region UIControllBase
  private void Update()
  {
    UpdateScreenMetrics();

    if (teachLock) { UpdateUI(); return; }

    if (sprite_Talk.gameObject.activeSelf)
    {
      // The comparison uses squared values to avoid a square root: with radii 0.5 and 1.0, the
      // button hides once the squared distance exceeds 2.25.
      if (!talkRole ||
          !Singleton<Stage>.Inst.player ||
          (talkRole.position - Singleton<Stage>.Inst.player.position).sqrMagnitude > Mathf.Pow(Singleton<Stage>.Inst.player.eventListener.capsuleCollider.radius + talkRole.radius, 2.0f))
      {
        sprite_Talk.gameObject.SetActive(false);
      }
    }

    if (Input.touchCount > 0)
    {
      // 針對觸摸方式移動的操作
      bool isScaling = false; // 是否在縮放
      bool isMoving = false; // 是否在移動
      // Only the first touch drives the stick; the second touch is used only for pinch zoom.
      Touch touch = Input.GetTouch(0);
      switch (touch.phase)
      {
        case TouchPhase.Began:
          // A drag starts only when no drag is already active and the UI raycast lands on the
          // joystick widget itself.
          if (!touch1Pressed && UICamera.Raycast(touch.position) && UICamera.hoveredObject == widget_Joystick.gameObject)
          {
            OnDragStart(touch.position);
          }
          break;
        // A finger held still keeps the player moving in the current direction.
        case TouchPhase.Stationary:
        case TouchPhase.Moved:
          if (touch1Pressed)
          {
            isMoving = true;
          }
          break;
        case TouchPhase.Ended:
        case TouchPhase.Canceled:
          // Lifting the first finger always ends the drag, whether or not it started on the
          // joystick.
          OnDragEnd();
          break;
      }

      if (Input.touchCount > 1)
      {
        Touch touch2 = Input.GetTouch(1);
        switch (touch2.phase)
        {
          case TouchPhase.Began:
            if (!touch2Pressed && UICamera.Raycast(touch2.position) && UICamera.hoveredObject == widget_Joystick.gameObject)
            {
              touch2Pressed = true;
              scaleMagnitude = 0.0f;
            }
            break;
          case TouchPhase.Moved:
          case TouchPhase.Stationary:
            if (touch1Pressed && touch2Pressed)
            {
              float fMagnitude = (touch.position - touch2.position).magnitude;
              // The first frame only records the distance; later frames pass the change. For
              // example, 200 then 180 gives TouchScale(20).
              if (scaleMagnitude != 0)
              {
                CameraController.Inst.TouchScale(scaleMagnitude - fMagnitude);
                isScaling = true;
              }
              scaleMagnitude = fMagnitude;
            }
            else
            {
              scaleMagnitude = 0.0f;
            }
            break;
          case TouchPhase.Ended:
          case TouchPhase.Canceled:
            touch2Pressed = false;
            scaleMagnitude = 0.0f;
            break;
        }
      }

      // Movement is suppressed on frames where a pinch zoom was applied.
      if (isMoving && !isScaling)
      {
        OnDrag(touch.position);
      }
    }
    else
    {
      // 針對滑鼠方式移動的操作
      if (Input.GetMouseButtonDown(0))
      {
        if (!touch1Pressed && UICamera.Raycast(Input.mousePosition) && UICamera.hoveredObject == widget_Joystick.gameObject)
        {
          OnDragStart(Input.mousePosition);
        }
      }
      else if (Input.GetMouseButton(0))
      {
        if (touch1Pressed)
        {
          OnDrag(Input.mousePosition);
        }
      }
      else if (Input.GetMouseButtonUp(0))
      {
        OnDragEnd();
      }
    }

    UpdateUI();
  }

  private void FixedUpdate()
  {
    if (Singleton<Stage>.Inst.player == null || Camera.main == null) { return; }

    // Nothing is sent while the player stands still.
    if (lastBroadcastPosition == Singleton<Stage>.Inst.player.position) { return; }

    // Throttles sends: a new position goes out only after more than 0.2 seconds since the last
    // send.
    if (lastBroadcastTime + broadcastFrequency >= Time.time) { return; }

    lastBroadcastPosition = Singleton<Stage>.Inst.player.position;
    lastBroadcastTime = Time.time;

    ClientSocket.sendPacket.Clear();
    ClientSocket.sendPacket.Add(lastBroadcastPosition.ToHEVector3());
    ClientSocket.Send((byte)EProtocolGroup.Player, (byte)PlayerProtocol.Position, ClientSocket.sendPacket, false);
  }

  protected override void OnOpenUI(bool callByPrevius, object[] paramList)
  {
    dragStart = false;
    sprite_Talk.gameObject.SetActive(false);
    UpdateUI();

    base.OnOpenUI(callByPrevius, paramList);
  }
  #endregion

  #region Funciton
  private void UpdateScreenMetrics()
  {
    // Scales with screen width from a 1024-pixel base, for example 140 pixels on a 2048-wide
    // screen.
    dragMagnitude = 70.0f * (Screen.width / 1024.0f);
    screenClamp = 70.0f * (Screen.width / 1024.0f);
    dragOffset = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
  }

  /// <summary>
  /// 更新UI
  /// </summary>
  private void UpdateUI()
  {
    sprite_JoystickBG.gameObject.SetActive(dragStart);
    sprite_Joystick.gameObject.SetActive(dragStart);
    if (!dragStart) { return; }

    // UIs.scale converts screen pixels into UI units.
    sprite_JoystickBG.transform.localPosition = (dragStartPosition - dragOffset) * UIs.scale; // 設定背景位置

    // 設定移動位置
    sprite_Joystick.transform.localPosition = (dragStartPosition - dragOffset + Vector2.ClampMagnitude(dragCurrentPos - dragStartPosition, dragMagnitude / UIs.scale)) * UIs.scale;
  }

  /// <summary>
  /// 摇桿方向移動主角
  /// </summary>
  /// <param name="vertical"></param>
  /// <param name="horizontal"></param>
  private void DragMove(float vertical, float horizontal)
  {
    if (Singleton<Stage>.Inst.player == null || Camera.main == null)
    {
      return;
    }

    if (!Singleton<Stage>.Inst.player.canMove)
    {
      return;
    }

    // A zero offset would give no direction, so no move is issued.
    if (vertical == 0.0f && horizontal == 0.0f)
    {
      return;
    }

    // The camera's forward direction is flattened onto the ground plane so that camera pitch does
    // not slow or tilt movement.
    Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);//攝影機指向方向
    forward.y = 0.0f;
    forward = forward.normalized;

    // Rotates forward 90 degrees clockwise about the up axis: forward (0,0,1) gives right (1,0,0).
    Vector3 right = new Vector3(forward.z, 0.0f, -forward.x);//水平向右

    // Inputs are raw pixel offsets, not normalised, and the resulting vector is passed to
    // MoveToDirection as is.
    Vector3 offset = right * horizontal + forward * vertical;//主角應該移動的向量

    Singleton<Stage>.Inst.player.MoveToDirection(offset);
  }
  #endregion

  #region Event
  public void OnDragStart(Vector2 touchPosition)
  {
    // Starting a drag collapses the main UI's tween panel if that panel is showing.
    UIMain uiMain = UIs.GetUI<UIMain>();
    if (uiMain && uiMain.isVisible)
    {
      uiMain.CloseTweenPanel();
    }

    touch1Pressed = true;
    //設定開始位置
    dragStartPosition = touchPosition;
    // Reset so the minimum-distance threshold applies again to each new press.
    dragStart = false;
  }

  public void OnDrag(Vector2 touchPosition)
  {
    dragCurrentPos = touchPosition;
    if (dragCurrentPos == dragStartPosition)
    {
      return;
    }

    Vector2 vTmp = dragCurrentPos - dragStartPosition;

    // 強制觸發距離判斷
    if (!dragStart && vTmp.sqrMagnitude < minTouchMoveValue * minTouchMoveValue)
    {
      return;
    }

    // 強制摇杆定位
    dragStartPosition = dragCurrentPos + Vector2.ClampMagnitude(dragStartPosition - dragCurrentPos, dragMagnitude);
    dragStartPosition.x = Mathf.Clamp(dragStartPosition.x, screenClamp, Screen.width - screenClamp); // 偏移螢幕邊緣
    dragStartPosition.y = Mathf.Clamp(dragStartPosition.y, screenClamp, Screen.height - screenClamp); // 偏移螢幕邊緣

    // vTmp was taken before the base moved, so this frame's move uses the finger's full offset
    // from the old base.
    DragMove(vTmp.y, vTmp.x);
    dragStart = true;
  }

  public void OnDragEnd()
  {
    touch1Pressed = false;
    dragStart = false;
  }

  public void Joystick_OnClick()
  {
    if (Singleton<Stage>.Inst.player == null || Camera.main == null)
    {
      return;
    }

    // A role hit by the physics ray takes priority over walking to the tapped point.
    Ray ray = Camera.main.ScreenPointToRay(UICamera.currentTouch.pos);

    RaycastHit hitInfo;
    if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, Function.GetLayerMask(false, (int)ELayer.NonBlock)))
    {
      RoleController roleController = hitInfo.transform.GetComponent<RoleController>();
      if (roleController)
      {
        roleController.OnClick();
        return;
      }
    }

    float fHit = 0.0f;
    // The ray is intersected with a horizontal plane at the player's height; a ray that misses the
    // plane does nothing.
    if (!new Plane(Vector3.up, Singleton<Stage>.Inst.player.position).Raycast(ray, out fHit))
    {
      return;
    }

    Singleton<Stage>.Inst.player.MoveToPosition(ray.GetPoint(fHit), true, EMoveSender.Player);
  }

  /// <summary>
  /// Update hides the button again once this role is out of range or destroyed.
  /// </summary>
  public void ShowTalk(RoleController talkRole)
  {
    this.talkRole = talkRole;
    sprite_Talk.gameObject.SetActive(true);
  }

  public void Talk_OnClick()
  {
    if (!talkRole) { return; }

    Singleton<Mission>.Inst.TalkToRole(talkRole, 0);
  }
  #endregion
}
