using UnityEngine;

[System.Serializable]
public class MiAtlasInfo
{
	//豸ŻÈ¡µÄÎÄ×ÖË÷Òý£¬*¶ÔÓ¦ÎÄ×ÖÖÐ£ºË³Ðò*
	public int idx;

	//Õ¼±ð×Ö¿âµÄUIAtlas£¬¶ÔÓ¦Ëù¸øidxËùÔÚµÄtxt¶ÔÓ¦µÄÏà¹Ø½Ç±ê¿é£¬Èç¹û¼ÓÈëÐÂµÄÍ¼Æ¬£¬ÐèÒªÔÚUIatlasÖÐÌí¼Ó
	public UIAtlas atlas;

	public Material material;
}

public class CsAtlasSwitch : MonoBehaviour
{
	//hand onto语 manager
	public MiLanguageManager languageManager;

	//hand onto UIAtlas in editor
	public MiAtlasInfo[] atlasInfo;

	private Material material;

	//for循环计数
	private int i;

	//开render路¾
	private string path;

	void Start ()
	{
		//获cuGetLocalization脚本
		if(languageManager == null)
			languageManager = GetComponent<MiLanguageManager>();

		// Loops over atlasInfo, so a null array throws here and an empty one changes nothing.
		for (i=0; i < atlasInfo.Length; i++) {
			//赋值
			AtlasChange(i);
		}
	}

	//how to change the atlas
	//atlasInfo the UIAtlas, path the new Material path
	void AtlasChange(int num){
		path = "Localization/" + languageManager.GetLocalization(atlasInfo[num].idx) ;

		// Resources.Load looks under a Resources folder, so the material must sit at
		// Resources/Localization/<name>. The "as Material" cast gives null on a miss rather than
		// throwing.
		material = Resources.Load (path, typeof(Material)) as Material;

		if(material != null){
			// On a failed load the atlas keeps its current material.
			atlasInfo[num].atlas.spriteMaterial = material;
		}else{
			//Debug print the error
			print("Load Material error: " + path);
		}
	}
}
