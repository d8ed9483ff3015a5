/*
 * Opens the Android album picker through Prime31's Etcetera plugin and puts the chosen picture on
 * picturePlane. The plugin reports back through static events subscribed only while this object is
 * enabled. On success the image file is scaled so its longer side fits texSize, then loaded as a
 * texture. The plane is resized to the picture's aspect ratio before the app manager is told. A
 * cancel is passed straight to the app manager.
 */
using UnityEngine;
using Prime31;

public class MiAlbumEtcetera : MonoBehaviour
{
	
	public CsAppManager appManager;
	public GameObject picturePlane;
	
	public UILabel LbImagePath;
	public UILabel LbImageInfo;
	public UILabel LbTexInfo;

	public float texWidth = 1.125f;
	public float texHeight = 2f;
	public float texSize = 2048f;

	private Vector2 imageSize;
	private float imageScale;




    void Awake()
    {
        // systemMemorySize is in megabytes, so devices with under 1 GB get a 1024 limit instead of
        // 2048.
        if(SystemInfo.systemMemorySize < 1024)
        {
            texSize = 1024f;
        }
        
    }

    // Use this for initialization
	void Start() {

	}
	
	void OnEnable()
	{
		// Listen to all impoortant events
		EtceteraAndroidManager.albumChooserSucceededEvent += albumChoose;
		EtceteraAndroidManager.albumChooserCancelledEvent += albumChooseCancel;
	}
	
	
	/// <summary>
	/// Unsubscribing on disable stops the static events from calling into a disabled or destroyed
	/// component.
	/// </summary>
	void OnDisable()
	{
		// Remove all the event handlers
		EtceteraAndroidManager.albumChooserSucceededEvent -= albumChoose;
		EtceteraAndroidManager.albumChooserCancelledEvent -= albumChooseCancel;
	}
	
	public void ClickProcess()
	{
        Debug.Log("Click");
		EtceteraAndroid.promptForPictureFromAlbum( "albumImage.jpg" );
		
	}
	
	
	#region Event Listeners
	
	public void albumChoose( string imagePath )
	{
        imageSize = EtceteraAndroid.getImageSizeAtPath(imagePath);
        imageScale = 1f;

        if (imageSize.x > imageSize.y)
        {
            if (imageSize.x > texSize)
            {
                // The expression reduces to texSize divided by the longer side. Example: 4096 by
                // 3000 with texSize 2048 gives 0.5, and a 1500 by 3000 portrait gives about 0.68.
                // Images already within texSize keep scale 1.
                imageScale = imageSize.y * texSize / imageSize.x / imageSize.y ;
            }

        }
        else if (imageSize.y > texSize)
        {
            imageScale = imageSize.x * texSize / imageSize.y / imageSize.x;
        }
			
		
		
		
		EtceteraAndroid.scaleImageAtPath( imagePath, imageScale );
		
		
		Texture2D texture = EtceteraAndroid.textureFromFileAtPath(imagePath);
		// TextureLoaded reads imageSize set above, which is the size measured before scaling, so
		// this call must follow that measurement.
		TextureLoaded( texture );
		picturePlane.renderer.material.mainTexture = texture;
		Debug.Log ("texelSize: " + picturePlane.renderer.material.mainTexture.texelSize );

        appManager.AlbumChooseSuccess();

		
		if( LbImagePath != null ) 
		{
			LbImagePath.text = imagePath;
		}
		
		if( LbImageInfo != null ) 
		{
			LbImageInfo.text = "size:" + imageSize + ", S: " + imageScale;
		}
		
		if( LbTexInfo != null ) 
		{
			LbTexInfo.text =  picturePlane.renderer.material.mainTexture.width.ToString() + ", " + picturePlane.renderer.material.mainTexture.height.ToString();
		}

	}
	
	
	
	
	public void TextureLoaded( Texture2D texture )
	{
		picturePlane.renderer.material.mainTexture = texture;
		
		// Landscape pictures get width texWidth and a proportional height; the others get height
		// 1.125 and a proportional width. Example: 4096 by 3000 with the default texWidth gives
		// 1.125 by about 0.82.
		if (imageSize.x > imageSize.y)
		{
			picturePlane.transform.localScale = new Vector3(texWidth, imageSize.y * texWidth / imageSize.x  , 1);
		}
		else
		{
			picturePlane.transform.localScale = new Vector3(imageSize.x * 1.125f / imageSize.y , 1.125f, 1);
		}
		
		
	}

    public void albumChooseCancel()
    {
        appManager.AlbumChooseCancel();
    }

	#endregion
	
}
