/*
 * Setting Hue immediately recolours every SpriteRenderer under this object to that hue, keeping
 * each sprite's saturation and value. HSVToRGB returns alpha 1, so any transparency is lost.
 */
using UnityEngine;

public class HueController : MonoBehaviour {
    public int groupId;
    float _hue;
    public float Hue {
        get { return _hue; }
        set { _hue = value; UpdateHue(); }
    }
    void UpdateHue()
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for(int i = 0; i < renderers.Length; ++i)
        {
            Color c = renderers[i].color;
            float oh, os, ov;
            Color.RGBToHSV(c, out oh, out os, out ov);
            
            renderers[i].color = Color.HSVToRGB(_hue, os, ov);
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
