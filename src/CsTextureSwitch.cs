/*
 * Swaps in a localized texture at Awake, loaded from Resources under Localization/ with the name
 * the language manager gives for idx.
 */
using UnityEngine;

public class CsTextureSwitch : MonoBehaviour {
	
	public MiLanguageManager languageManager;
	public int idx;
	
	void Awake()
	{
		if(languageManager == null)
			languageManager = GameObject.Find("UI_Manager").GetComponent<MiLanguageManager>();
		
		TextureLocalization();
	}
	
	void TextureLocalization()
	{
		// Resources.Load gives null when no asset is at that path, which clears the texture.
		Texture tex = Resources.Load("Localization/" + languageManager.GetLocalization(idx)) as Texture;
		
		//sprite case
		if(GetComponent<UITexture>())
			GetComponent<UITexture>().mainTexture = tex;
	
		//prefab case
		if(GetComponent<Renderer>())
			GetComponent<Renderer>().material.mainTexture = tex;
	}
	
}
