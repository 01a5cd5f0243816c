/*
 * Wraps a single WebCamTexture shown on a full-screen sprite, reachable through the static shared
 * instance. Awake records a front-facing and a non-front camera name, opens the front one if
 * present, and builds a hidden sprite textured with the stream. Callers then Play, Stop or Toggle
 * between the two devices.
 */
using UnityEngine;

public class WebCamStreamTexture : MonoBehaviour {
	
	public static WebCamStreamTexture shared;
	
    private WebCamTexture webcamTexture;
    private string frontCamName;
    private string backCamName;
    
    protected internal SpritePlay spr;
	
	public bool isFront() {
		// Without a front camera, this reports false whichever device is in use.
		if(frontCamName == null) {
			return false;
		}
		return (webcamTexture.deviceName == frontCamName);
	}
	
	
	public static WebCamStreamTexture Create() {
		if(shared == null) {
			// AddComponent runs Awake at once on this new active object, which sets shared before
			// it is returned.
			GameObject obj = new GameObject("WebCamStreamTexture");
			obj.AddComponent<WebCamStreamTexture>();
		}
		return shared;
	}
	
    void Awake() {
        shared = this;
        
        Application.RequestUserAuthorization(UserAuthorization.WebCam);
        
        // With several devices of one facing, the last one enumerated is kept.
        foreach (WebCamDevice webcamDevice in WebCamTexture.devices) {
            if (webcamDevice.isFrontFacing) {
                frontCamName = webcamDevice.name;
            } else {
                backCamName = webcamDevice.name;
            }
        }
        
        if(frontCamName != null) {
        	webcamTexture = new WebCamTexture(frontCamName);
        }
        else {
        	webcamTexture = new WebCamTexture(backCamName);
        }
        
		spr = SpritePlay.CreateEntireImage();
		spr.SetColor(new Color(1f,1f,1f,1f));
		// (480,320) is the centre of the 960x640 layout; the negative y scale flips the image
		// vertically, and the sprite stays inactive until something enables it.
		spr.SetPosition(480f, 320f);
		spr.gameObject.SetActive(false);
		spr.SetScalePixel(Screen.width, -(Screen.height));
  		spr.renderer.material.mainTexture = webcamTexture;
    }
    
    public void Play() {
    	webcamTexture.Play();
    }
    
    public bool isPlaying() {
    	return webcamTexture.isPlaying;
    }
    
    public void Toggle() {
        // The device name is swapped between Stop and Play, and bXFlip is set for the back camera
        // and cleared for the front one; if the other side has no camera, the stream is left as it
        // was.
        if (webcamTexture.deviceName == frontCamName) {
            if(backCamName != null) {
	            webcamTexture.Stop();
	            webcamTexture.deviceName = backCamName;
	            webcamTexture.Play();
	            
	            spr.bXFlip = true;
            }
        }
        else if (webcamTexture.deviceName == backCamName) {
            if(frontCamName != null) {
	            webcamTexture.Stop();
	            webcamTexture.deviceName = frontCamName;
	            webcamTexture.Play();
	            
	            spr.bXFlip = false;
            }
        }
    }
    
    public void Stop() {
        webcamTexture.Stop();
    }
    
    void OnDestroy() {
        webcamTexture.Stop();
    }
}
