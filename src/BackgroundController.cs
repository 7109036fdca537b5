/*
 * Builds a random colour scheme for the scene backdrop and stretches its sprite to fill the camera
 * view. Start finds three particle objects by name, resizes, then calls RandomColor; pressing Y
 * rerolls it. RandomColor draws hue, saturation and value from inspector ranges on a 0–255 scale,
 * divides them by 255 for HSVToRGB, and pushes the results to the gradient shader, the planet
 * light, one particle system, the planet glow, parallax hue controllers and background planets.
 * Rejection loops keep the top hue out of an exclusion band and keep the light and pillow hues
 * apart from the bottom hue.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundController : MonoBehaviour {

    [Header("Top Color")]
    public float minHueT;
    public float maxHueT;

    public float hueExclusionMin;
    public float hueExclusionMax;

    public float minSaturationT;
    public float maxSaturationT;

    public float minValueT;
    public float maxValueT;

    [Space(2)]
    [Header("BottomColor")]
    public float minHueB;
    public float maxHueB;
    public float minSaturationB;
    public float maxSaturationB;
    public float minValueB;
    public float maxValueB;

    [Space(2)]
    [Header("Planet Light")]
    public float minHueDiff;
    public float minSaturationPl;
    public float maxSaturationPl;
    public float minValuePl;
    public float maxValuePl;

    [Space(2)]
    [Header("Background Particles")]
    public float bkgParticlesSaturation;
    public float bkgParticlesValue;

    [Space(2)]
    [Header("Planet Glow Particles")]
    public float minGlowSaturation;
    public float maxGlowSaturation;
    public float glowValue;
    public float glowAlpha;

    [Space(2)]
    [Header("Background Planets")]
    public float minHueBkgPlanets;
    public float maxHueBkgPlanets;
    public float minSaturationBkgPlanets;
    public float maxSaturationBkgPlanets;
    public float minValueBkgPlanets;
    public float maxValueBkgPlanets;

    [Space(2)]
    [Header("Pillow")]
    public float minPillowHueDiff;

    /// <summary>
    /// Order is spirals, triangles, z; the same index selects from particleTextures, so both lists
    /// must line up.
    /// </summary>
    private List<GameObject> particles;
    public List<Texture> particleTextures;
    public Texture cloudTexture;

	// Use this for initialization
	void Start () {
        particles = new List<GameObject>();
        particles.Add(GameObject.Find("particles_spirals"));
        particles.Add(GameObject.Find("particles_triangles"));
        particles.Add(GameObject.Find("particles_z")); 
	    
        ResizeSpriteToScreen();
        RandomColor();
    }
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown(KeyCode.Y)) RandomColor();
	}

    public void RandomColor() {
        float topHue = Random.Range(minHueT, maxHueT);
        while (hueExclusionMin < topHue && topHue < hueExclusionMax) topHue = Random.Range(minHueT, maxHueT);
        Color topColor = Color.HSVToRGB(topHue/255f, Random.Range(minSaturationT, maxSaturationT)/255f, Random.Range(minValueT, maxValueT)/255f);

        float bottomHue = Random.Range(minHueB, maxHueB);
        Color bottomColor = Color.HSVToRGB(bottomHue/255f, Random.Range(minSaturationB, maxSaturationB)/255f, Random.Range(minValueB, maxValueB)/255f);

        float lightHue = Random.Range(0f, 255f);
        while (Mathf.Abs(bottomHue - lightHue) < this.minHueDiff) lightHue = Random.Range(0f, 255f);
        Color light = Color.HSVToRGB(lightHue/255f, Random.Range(minSaturationPl, maxSaturationPl)/255f, Random.Range(minValuePl, maxValuePl)/255f);

        // Top and Bottom colors
        MaterialPropertyBlock props = new MaterialPropertyBlock();
        props.SetColor("_TopColor", topColor);
        props.SetColor("_BottomColor", bottomColor);
        GetComponent<Renderer>().SetPropertyBlock(props);

        // Light colors
        GameObject.Find("planet light").GetComponent<Light>().color = light;

        // Particle colors
        Color particleColor = Color.HSVToRGB(bottomHue / 255f, bkgParticlesSaturation / 255f, bkgParticlesValue / 255f);
        MaterialPropertyBlock particlesProps = new MaterialPropertyBlock();
        // The int overload excludes its upper bound, giving 0..Count-1; all three systems are
        // switched off and only this one is turned on.
        int pos = Random.Range(0, particles.Count);
       
        for (int i = 0; i < particles.Count; i++) {
            particles[i].SetActive(false);
        }
        particles[pos].SetActive(true);
        particles[pos].GetComponent<ParticleSystem>().startColor = particleColor;
        particlesProps.SetTexture("_MainTex", particleTextures[pos]);
        particles[pos].GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>().SetPropertyBlock(particlesProps);

        // Glow Color
        Color glowColor = Color.HSVToRGB(lightHue / 255f, Random.Range(minGlowSaturation, maxGlowSaturation) / 255f, glowValue / 255f);
        glowColor.a = glowAlpha / 255f;

        Renderer glowRenderer = GameObject.Find("planet_glow").GetComponent<Renderer>();
        MaterialPropertyBlock glowProps = new MaterialPropertyBlock();
        // Reading the current block first keeps the other properties already set on the glow
        // renderer.
        glowRenderer.GetPropertyBlock(glowProps);
        glowProps.SetColor("_Color", glowColor);
        glowRenderer.SetPropertyBlock(glowProps);

        // Parallax Backgrounds Hue
        HueController[] hueControllers = GameObject.Find("parallaxContainer").GetComponentsInChildren<HueController>();
        foreach (HueController hueController in hueControllers) {
            // Group 0 takes the bottom hue, group 1 takes a random hue at least minPillowHueDiff
            // away, and any other groupId is left unchanged.
            if (hueController.groupId == 0) {
                hueController.Hue = bottomHue / 255f;
            }
            else if (hueController.groupId == 1) {
                float pillowHue = Random.Range(0f, 255f);
                while (Mathf.Abs(pillowHue - bottomHue) < this.minPillowHueDiff) pillowHue = Random.Range(0f, 255f);
                hueController.Hue = pillowHue/255f;
            }
        }

        // Planets
        PlanetBkgHSVController[] planets = GameObject.Find("parallaxContainer").GetComponentsInChildren<PlanetBkgHSVController>();
        foreach (PlanetBkgHSVController planet in planets) {
            // Each planet gets its own independent draw.
            planet.SetHSV(Random.Range(minHueBkgPlanets, maxHueBkgPlanets) / 255f, Random.Range(minSaturationBkgPlanets, maxSaturationBkgPlanets) / 255f, Random.Range(minValueBkgPlanets, maxValueBkgPlanets) / 255f);
        }
    }

    private void ResizeSpriteToScreen() {
        // Dividing bounds by localScale gives the sprite size at scale 1.
        float width = GetComponent<Renderer>().bounds.size.x / transform.localScale.x;
        float height = GetComponent<Renderer>().bounds.size.y / transform.localScale.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        // Scale is visible world size over unscaled size: ortho 5 at 1920x1080 gives 17.78 by 10
        // units, so a 2x1 sprite becomes about 8.89 by 10.
        Vector3 newScale = new Vector3(worldScreenWidth / width, worldScreenHeight / height, 1f);
        transform.localScale = newScale;
    }
}
