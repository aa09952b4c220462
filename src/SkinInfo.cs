/*
 * Inspector-only description of one ball skin. It holds a name, number, mission fields, a colour
 * type and a menu icon. Most of its content comes in sets of four: materials, ball, jump-box and
 * combo prefabs, glow, particle and splash materials, background colours, minimap sprites, and
 * area and city materials. Separate per-colour player-ball variants sit alongside these.
 * SkinManager instantiates a copy of the selected one and keeps it as curSkinInfo.
 */
using ScifiRacing;
using UnityEngine;

public class SkinInfo : MonoBehaviour
{
	public int skinNumber;

	public string skinName;

	/// <summary>
	/// The unlock checks in SkinManager read SkinTable mission data by skin id, not these two
	/// fields.
	/// </summary>
	public SkinMissionType skinMission;

	public int skinMissionValue;

	public SkinColorType colorType;

	public bool isTestSkin;

	public Sprite icon;

	public Material mat1;

	public Material mat2;

	public Material mat3;

	public Material mat4;

	public GameObject ball1;

	public GameObject ball2;

	public GameObject ball3;

	public GameObject ball4;

	public GameObject jumpbox1;

	public GameObject jumpbox2;

	public GameObject jumpbox3;

	public GameObject jumpbox4;

	public GameObject combo1;

	public GameObject combo2;

	public GameObject combo3;

	public GameObject combo4;

	public GameObject comboLR;

	public GameObject ballLR;

	public GameObject playerBall;

	public GameObject playerBall_Green;

	public GameObject playerBall_Yellow;

	public GameObject playerBall_Purple;

	public Material fxGlowMaterial1;

	public Material fxGlowMaterial2;

	public Material fxGlowMaterial3;

	public Material fxGlowMaterial4;

	public Material fxGlowParticleMaterial1;

	public Material fxGlowParticleMaterial2;

	public Material fxGlowParticleMaterial3;

	public Material fxGlowParticleMaterial4;

	public Material fxSplashMat1;

	public Material fxSplashMat2;

	public Material fxSplashMat3;

	public Material fxSplashMat4;

	public Color bgColor1;

	public Color bgColor2;

	public Color bgColor3;

	public Color bgColor4;

	public SkinType skinType;

	/// <summary>
	/// SkinManager also tracks hidden skins by id through its own hiddenList (ids 25 to 30).
	/// </summary>
	public bool isHiddenSkin;

	public Sprite minimapRed;

	public Sprite minimapGreen;

	public Sprite minimapYellow;

	public Sprite minimapPurple;

	public Material area_mat1;

	public Material area_mat2;

	public Material area_mat3;

	public Material area_mat4;

	public Material city_mat1;

	public Material city_mat2;

	public Material city_mat3;

	public Material city_mat4;

	/// <summary>
	/// The initializer only sets the default for newly added components; a value serialized in the
	/// inspector replaces it.
	/// </summary>
	public bool useRollSphere = true;
}
