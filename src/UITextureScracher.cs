/*
 * Provides a scratch-off cover. A reduced-size Texture2D shown on uiTexture turns transparent
 * under touches or the held left mouse button, and EndInvoke fires once enough pixels around nine
 * key points are cleared. Init sizes the texture from targetSprite, fills it through ResetTex2d
 * and counts the pixels in the key windows; StartTransparent must then be called before LateUpdate
 * reacts to input. LateUpdate edits only the cached colour array, and Update uploads that array
 * once per frame that has changes. CreateConbineTextrue is a separate helper that tiles a texture
 * to a given size.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texture 刮刮乐
/// </summary>
public class UITextureScracher  : MonoBehaviourEx {
    //刮除颜色
    public Color StartColor = Color.grey;
    //刮除半径
    public int clearRadius = 20;
    //需要刮除数据半径
    public int myTextureScaleSize = 3;

    /// <summary>
    /// Half-extents of the rectangle around each key pixel; Init overwrites both from the texture
    /// size.
    /// </summary>
    public int checkPixelWidth = 10;
    public int checkPixelHeight = 5;

    /// <summary>
    /// Nine key points in texture pixels, laid out in a 3 by 3 grid around the centre.
    /// </summary>
    List<Vector2> keyPixels = new List<Vector2>();

    private bool isTransparenting = false;

    public Texture2D oriTexture;
    private Texture2D tex2d;
    //刮除目标尺寸
    private int targetHeight;
    private int targetWidth;
    //刮除贴图尺寸
    private int myPixelHeight;
    private int myPixelWidth;
    private bool isInit = false;

    private int halfHeight;
    private int halfWidth;
    private int target_halfwidth;
    private int target_halfheight;
    private int left;
    private int down;
    private int startPosx;
    private int startPosy;
    private int blockwidth;
    private int blockheight;

    private Vector3 touchLocalPosition = Vector3.zero;
    private Vector2 pixelPos = Vector2.zero;
    /// <summary>
    /// Written into cleared pixels, and also used to skip pixels that are already cleared.
    /// </summary>
    private readonly Color const_TransparentColor = new UnityEngine.Color(0, 0, 0, 0);

    public Texture2D t2d;
    //ui相机
    public Camera uiCamera;
    //刮除目标精灵
    public UITexture targetSprite;
    //刮除贴图精灵
    public UITexture uiTexture;

    /// <summary>
    /// 扫描进度完成 调用 action
    /// </summary>
    public System.Action EndInvoke;
    /// <summary>
    /// 需要检查总共刮开像素个数
    /// </summary>
    private int totalcheckPixle = 0;
    /// <summary>
    /// 已经刮开的像素
    /// </summary>
    private int transparentedPixleCount = 0;

    /// <summary>
    /// 初始化的时候 如果使用两个相同大小的图片
    /// 刮除部分会很慢 故此先开一个系统数组保存 
    /// </summary>
    Color[] tex2dColorAy;
    // 使用等到一帧更新完像素后刷新整个texture
    private bool isChanged = false;

    public void Init() {
        // With targetSprite or a UITexture missing, an error is logged and isInit stays false, so
        // scratching never starts.
        isInit = false;

        if (!targetSprite) {
            Debug.LogError("Unintialise Sprite Target of Scrach");
            return;
        }

        targetHeight = targetSprite.height;
        targetWidth = targetSprite.width;

        target_halfwidth = targetWidth / 2;
        target_halfheight = targetHeight / 2;
        if (!uiTexture)
            uiTexture = gameObject.GetComponent<UITexture>();
        if (!uiTexture) {
            Debug.LogError("There is no UITexture On " + gameObject.name);
            return;
        }
        uiTexture.type = UIBasicSprite.Type.Sliced;
        uiTexture.mainTexture = null;

        #region new Texture2D

        if (!tex2d) {
            // Created once, at the target size divided by myTextureScaleSize; for example, a 300
            // by 150 target with the default 3 gives 100 by 50.
            tex2d = new Texture2D(targetWidth / myTextureScaleSize, targetHeight / myTextureScaleSize);
        }
        ResetTex2d();
        #endregion new Texture2D
        halfHeight = myPixelHeight / 2;
        halfWidth = myPixelWidth / 2;
        // For a 100 by 50 texture, wvp is 16 and hvp is 8, so the key points sit at x 18, 50, 82
        // and y 9, 25, 41.
        int hvp = halfHeight / 3;
        int wvp = halfWidth / 3;

        Vector2 centerPoin = new Vector2(halfWidth, halfHeight);
        keyPixels.Add(new Vector2(centerPoin.x - 2 * wvp, centerPoin.y - 2 * hvp));
        keyPixels.Add(new Vector2(centerPoin.x, centerPoin.y - 2 * hvp));
        keyPixels.Add(new Vector2(centerPoin.x + 2 * wvp, centerPoin.y - 2 * hvp));

        keyPixels.Add(new Vector2(centerPoin.x - 2 * wvp, centerPoin.y));
        keyPixels.Add(centerPoin);
        keyPixels.Add(new Vector2(centerPoin.x + 2 * wvp, centerPoin.y));

        keyPixels.Add(new Vector2(centerPoin.x - 2 * wvp, centerPoin.y + 2 * hvp));
        keyPixels.Add(new Vector2(centerPoin.x, centerPoin.y + 2 * hvp));
        keyPixels.Add(new Vector2(centerPoin.x + 2 * wvp, centerPoin.y + 2 * hvp));

        // In that example the half-extents become 4 and 1, so each window covers the key row only
        // and 7 pixels across it.
        checkPixelWidth = Mathf.Max(1, wvp / 4);
        checkPixelHeight = Mathf.Max(1, hvp / 5);

        Vector2 iputVector2 = Vector2.zero;
        totalcheckPixle = 0;
        for (int i = 0; i < myPixelWidth - 1; i++)
            for (int j = 0; j < myPixelHeight - 1; j++) {
                // The break counts a pixel once even where windows overlap; the example gives 9
                // windows of 7 pixels, 63 in total.
                for (int k = 0; k < keyPixels.Count; k++) {
                    iputVector2 = keyPixels[k];
                    if (i > iputVector2.x - checkPixelWidth && i < iputVector2.x + checkPixelWidth && j > iputVector2.y - checkPixelHeight && j < iputVector2.y + checkPixelHeight) {
                        totalcheckPixle++;
                        break;
                    }
                }
            }
        uiTexture.mainTexture = tex2d;
        isInit = true;
    }

    #region RestTex2d

    public void Skip() {
        gameObject.SetActive(false);
        if (EndInvoke != null) {
            EndInvoke();
            EndInvoke = null;
        }
    }

    /// <summary>
    /// Refills the texture either from oriTexture, re-encoded as PNG and scaled bilinearly, or with
    /// StartColor using point filtering. It then refreshes the colour cache and sizes and zeroes
    /// the cleared count. It needs the tex2d and target sizes that Init sets.
    /// </summary>
    public void ResetTex2d() {
        gameObject.SetActive(true);

        if (oriTexture) {
            tex2d.LoadImage(oriTexture.EncodeToPNG());
            TextureScale.Bilinear(tex2d, targetWidth / myTextureScaleSize, targetHeight / myTextureScaleSize);
            uiTexture.SetDimensions(targetWidth / myTextureScaleSize, targetHeight / myTextureScaleSize);


        } else {
            for (int i = 0; i < targetHeight / myTextureScaleSize; i++) {
                for (int j = 0; j < targetWidth / myTextureScaleSize; j++) {
                    tex2d.SetPixel(j, i, StartColor);
                }
            }
            tex2d.wrapMode = TextureWrapMode.Clamp;
            tex2d.filterMode = FilterMode.Point;
        }
        tex2d.Apply();
        tex2dColorAy = tex2d.GetPixels();
        myPixelWidth = tex2d.width;
        myPixelHeight = tex2d.height;
        transparentedPixleCount = 0;
    }

    #endregion RestTex2d

    #region 控制进程可用可不用

    /// <summary>
    /// Both start and stop have no effect until Init succeeds.
    /// </summary>
    public void StartTransparent() {
        if (isInit)
            isTransparenting = true;
    }

    public void StopTransparent() {
        if (isInit)
            isTransparenting = false;
    }

    #endregion

    #region 使用Uodate统一更新设置颜色set(Color[])

    void Update() {
        if (isChanged) {
            // Checked only on frames with changes; for example, 60 of 63 checked pixels is 0.952,
            // which reaches the threshold, and EndInvoke is cleared so it fires once.
            if (((float)transparentedPixleCount / (float)totalcheckPixle) >= endPercent)
                if (EndInvoke != null) {
                    EndInvoke();
                    EndInvoke = null;
                }
            tex2d.SetPixels(tex2dColorAy);
            tex2d.Apply();
            isChanged = false;
        }
    }

    #endregion

    /// <summary>
    /// Fraction of checked pixels that must be cleared before EndInvoke fires.
    /// </summary>
    private const float endPercent = 0.95f;

    private void LateUpdate() {
        //判断是否初始化成功
        if (!isInit) {
            return;
        }
        //判断是否已经开始刮开
        if (!isTransparenting)
            return;

        List<Vector3> touchs = new List<Vector3>();


        //处理触摸
        if (Input.touchCount > 0) {
            for (int i = 0; i < Input.touchCount; ++i) {
                touchs.Add(Input.GetTouch(i).position);
            }
        } else if (Input.GetMouseButton(0)) {     //处理鼠标
            touchs.Add(Input.mousePosition);
        }

        for (int i = 0; i < touchs.Count; i++) {

            // A point counts only when NGUI's raycast hits this object and the local hit lies
            // inside the target rectangle centred on the pivot.
            if (UICamera.Raycast(touchs[i]) && UICamera.hoveredObject == gameObject) {
                touchLocalPosition = this.transform.InverseTransformPoint(UICamera.lastHit.point);
                if (Mathf.Abs(touchLocalPosition.x) < target_halfwidth && Mathf.Abs(touchLocalPosition.y) < target_halfheight) {
                    // Maps local coordinates to texture pixels. With a 300 by 150 target and a 100
                    // by 50 texture, local (30, -15) becomes (180/300*100, 60/150*50), which is
                    // (60, 20).
                    touchLocalPosition = new Vector2((touchLocalPosition.x + target_halfwidth) / targetWidth * myPixelWidth,
                        (touchLocalPosition.y + target_halfheight) / targetHeight * myPixelHeight);

                    // The block is the square of side 2*clearRadius around the point, clipped at
                    // the texture edges.
                    left = (int)touchLocalPosition.x - clearRadius;
                    down = (int)touchLocalPosition.y - clearRadius;

                    startPosx = left >= 0 ? left : 0;
                    startPosy = down >= 0 ? down : 0;
                    blockwidth = 2 * clearRadius + startPosx >= tex2d.width ? tex2d.width - startPosx : 2 * clearRadius;

                    blockheight = 2 * clearRadius + startPosy >= tex2d.height ? tex2d.height - startPosy : 2 * clearRadius;

                    for (int h = 0; h < blockheight; h++) {
                        for (int w = 0; w < blockwidth; w++) {
                            pixelPos = new Vector2(startPosx + w, startPosy + h);
                            // Only pixels strictly inside the radius and not yet transparent are
                            // cleared, so each checked pixel adds to the count at most once.
                            if (Vector2.Distance(pixelPos, touchLocalPosition) < clearRadius && !tex2dColorAy[((int)pixelPos.y) * myPixelWidth + (int)pixelPos.x].Equals(const_TransparentColor)) {
                                for (int k = 0; k < keyPixels.Count; k++) {
                                    Vector2 iputVector2 = keyPixels[k];
                                    if (pixelPos.x > iputVector2.x - checkPixelWidth && pixelPos.x < iputVector2.x + checkPixelWidth && pixelPos.y > iputVector2.y - checkPixelHeight && pixelPos.y < iputVector2.y + checkPixelHeight) {
                                        transparentedPixleCount++;
                                        break;
                                    }
                                }
                                isChanged = true;
                                tex2dColorAy[(int)pixelPos.y * myPixelWidth + (int)pixelPos.x] = const_TransparentColor;
                            }
                        }
                    }
                }
            }
        }
    }

    /// 创建一个拼接的图片
    public static Texture2D CreateConbineTextrue(Texture2D oriTex, int width, int height) {
        // Tiles oriTex from the bottom-left corner and crops the last row and column of tiles. For
        // example, a 64 by 64 source in a 100 by 100 result copies 64 and then 36 pixels each way.
        // Apply is not called here.
        Texture2D conbineTare2 = new Texture2D(width, height);

        //根据已有的图片大小进行拼接
        int oriTexWidth = oriTex.width;
        int oriTexHeight = oriTex.height;

        //拼接处理

        for (int h = 0; h < height; h += oriTexHeight) {
            for (int w = 0; w < width; w += oriTexWidth) {
                conbineTare2.SetPixels(w, h, Mathf.Min(oriTexWidth, width - w), Mathf.Min(oriTexHeight, height - h), oriTex.GetPixels(0, 0, Mathf.Min(oriTexWidth, width - w), Mathf.Min(oriTexHeight, height - h)), 0);
            }
        }
        return conbineTare2;
    }
}
