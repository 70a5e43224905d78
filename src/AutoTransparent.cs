/*
 * Fades the given renderers by switching every one of their materials to a one-sided transparent
 * shader. It then raises the alpha from 0.2 back to 1. At full opacity it puts back each
 * material's saved shader and colour and disables itself. Init saves the old shaders and colours
 * by index into parallel arrays and starts the fade. BeTrigger resets the alpha to 0.2, and if the
 * fade has already finished it re-applies the shader and re-enables the component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AutoTransparent : ClearSightEvent
{
	const float m_TargetTransparancy = 0.2f;
	private float m_Transparency = m_TargetTransparancy;
	const float m_FallOff = 0.1f;

	Material[] materials;
	Shader[] m_OldShader;
	Color[] m_OldColor;
	bool trasparenting;
	bool isInit;


	Shader useShader;
	
	public override void Init(Renderer[] renderers){

		useShader = Shader.Find("Custom/OneSidedTransparent");
		List<Material> _mList = new List<Material>();
		for (int mIndex = 0; mIndex < renderers.Length; mIndex++) {
			// Reading materials gives this renderer's own material instances, so the fade touches
			// no shared material assets.
			_mList.AddRange(renderers[mIndex].materials);
		}
		materials = _mList.ToArray ();

		int mNum = _mList.Count;
		m_OldShader = new Shader[mNum];
		m_OldColor = new Color[mNum];
		for (int i = 0; i < mNum; i++) {
			Material _material = materials [i];
			// A material without _Color keeps a default entry here, and the restore step skips it.
			if (_material.HasProperty ("_Color")) {
				m_OldColor [i] = _material.color;
			}
			m_OldShader [i] = _material.shader;
			_material.shader = useShader;
		}

		trasparenting = true;
		isInit = true;
	}

	public override void BeTrigger ()
	{
		m_Transparency = m_TargetTransparancy;
		
		if (!trasparenting) {
			for (int i = 0; i < materials.Length; i++) {
				materials [i].shader = useShader;
			}
			trasparenting = true;
			enabled = true;
		}
	}
	
	void Update () {
		if (!isInit)
			return;
		
		if (m_Transparency < 1.0f) {
			// RGB is forced to white and only the alpha varies while the fade runs.
			Color c = Color.white;
			c.a = m_Transparency;
			for (int i = 0; i < materials.Length; i++) {
				materials [i].color = c;
			}
		} else {
			for (int i = 0; i < materials.Length; i++) {
				materials [i].shader = m_OldShader [i];
				if (materials[i].HasProperty ("_Color")) {
					materials [i].color = m_OldColor [i];
				}
			}
			trasparenting = false;
			enabled = false;
		}
		// The alpha rises by 0.8 * deltaTime / 0.1, which is 8 per second, so going from 0.2 to
		// 1.0 takes about 0.1 seconds.
		m_Transparency += (1.0f - m_TargetTransparancy) * Time.deltaTime / m_FallOff;
	}

}
