/*
 * Demo controller for a matcap model. Start gives the model's renderer the first material and
 * matcap texture. OnGUI draws buttons to swap the matcap texture or the material, plus a toggle
 * that hides the model and brings the object named 'peanut' into view. Escape quits the
 * application.
 */
using UnityEngine;

public class SampleScene : MonoBehaviour
{
	public Texture2D checker;
	public GameObject model;
	private Renderer modelRenderer;
	public Texture2D[] textures = new Texture2D[] {};
	public Material[] materials = new Material[] {};
	private GameObject peanut;
	private bool toonSample;

	void Start()
	{
		modelRenderer = model.GetComponent<Renderer>();
		// Falls back to a child's renderer when the model object has none of its own.
		if(modelRenderer == null) modelRenderer = model.GetComponentInChildren<Renderer>();
		// sharedMaterial changes the material asset itself, so every renderer using it sees the
		// new textures.
		modelRenderer.sharedMaterial = materials[0];
		modelRenderer.sharedMaterial.SetTexture("_MatCap",textures[0]);
		modelRenderer.sharedMaterial.SetTexture("_MainTex",checker);

		peanut = GameObject.Find("peanut");
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	void OnGUI()
	{
		if(!toonSample)
		{
			for(int i=0; i<textures.Length; i++)
			{
				if(textures[i]==null)continue;
				// Buttons stack 45 pixels apart from the top, so index 2 sits at y 95.
				if(GUI.Button(new Rect(5,5+45*i,80,40),textures[i].name))
				{
					modelRenderer.sharedMaterial.SetTexture("_MatCap",textures[i]);
				}
			}

			for(int i=0; i<materials.Length; i++)
			{
				if(materials[i]==null)continue;
				if(GUI.Button(new Rect(Screen.width-205,5+45*i,200,40),
				              materials[i].name.Replace(" Material",string.Empty)))
				{
					// The current matcap texture carries over to the newly chosen material, and
					// the checker texture is set again.
					Texture tex = modelRenderer.sharedMaterial.GetTexture("_MatCap");
					modelRenderer.sharedMaterial = materials[i];
					modelRenderer.sharedMaterial.SetTexture("_MatCap",tex);
					modelRenderer.sharedMaterial.SetTexture("_MainTex",checker);
				}
			}
		}

		if(peanut != null)
		{
			if(!toonSample)
			{
				if(GUI.Button(new Rect(Screen.width-105,Screen.height-105,100,100),"Toon Sample\nwith a Model"))
				{
					// The peanut is shown at z 0 and pushed back to z -1000 when Back is pressed.
					Vector3 pos = peanut.transform.position;
					pos.z = 0;
					peanut.transform.position = pos;
					model.active = false;
					toonSample = true;
				}
			}
			else
			{
				if(GUI.Button(new Rect(Screen.width-105,Screen.height-105,100,100),"Back"))
				{
					Vector3 pos = peanut.transform.position;
					pos.z = -1000;
					peanut.transform.position = pos;
					model.active = true;
					toonSample = false;
				}
			}
		}
	}
}
