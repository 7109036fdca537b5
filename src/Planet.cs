/*
 * Builds a seeded planet level and scrolls the ground texture as the player moves. Generate seeds
 * Unity's Random, then rebuilds each child container in turn: spawn points on a half-circle above
 * the surface, spawn rule instances, the planetObjects holder with its glow, parallax layers, a
 * hidden teleporter, batteries around the rim, and last the arc mesh with a randomly chosen
 * texture. The teleporter and batteries are parented under planetObjects, so they must be
 * generated after the glow step that recreates it. Update uses the player found in Start and the
 * GameplayManager state each frame, and ActivateTeleporter later reveals the teleporter built
 * during generation.
 */
using UnityEngine;
using System.Collections.Generic;

public class Planet : MonoBehaviour {

	public float radius, spawnPointDist;
	/// <summary>
	/// GenerateMesh splits numMeshPoints into inner/outer vertex pairs and writes index p+1 for
	/// every even p, so it needs an even value of at least 4.
	/// </summary>
	public int seed, numSpawnPoints, numMeshPoints;
	public bool autoSpawnPoints;
	public GameObject planetGlowPrefab, teleporterPrefab, batteryPrefab, planetObjects;
	private GameObject parallaxContainer, planetGlow, spawnPoints, spawnRules, teleporter, batteries;
	public List<GameObject> parallaxLayers;
	public List<GameObject> spawnPointsList;
	public List<GameObject> spawnRulesPrefabs;
	public List<Material> planetMaterials;
	public int numBatteries;

	/// <summary>
	/// Accumulated horizontal texture offset, added to in Update and never reset.
	/// </summary>
	private float offset;
	public float speed;
	private GameObject player;

	// Use this for initialization
	void Start () {

		player = GameObject.Find("player");
		planetObjects = transform.FindChild("planetObjects").gameObject;
    }
    
    
	//generate 'level'
	public void Generate (){
		// The teleporter angle, battery angles and texture choice all draw from this sequence, so
		// a seed gives the same layout only while these calls keep their order.
		Random.InitState(seed);

		GenerateSpawnPoints();
		GenerateSpawnRules();

		// Recreating planetObjects here also destroys any old teleporter and batteries under it,
		// and the two steps after parallax parent their new objects to it.
		GeneratePlanetGlow();
		GenerateParallaxLayers();	
		GenerateTeleporter();
		GenerateBatteries();		
		GenerateMesh();
	}
	
	
	
	// Update is called once per frame
	void Update () {

		//scroll ground material compared to player speed
		if (GameplayManager.Instance.getState () == GameplayManager.State.Paused) {
			return;
		}

		//move texture moving direction
		if (!player.GetComponent<PlayerController> ().IsInRange ()) {
			// Direction gives +1 for Right, -1 for Left and 0 otherwise; e.g. speed 0.5, deltaTime
			// 0.02 and Right add 0.01 per frame.
			offset += (GameplayManager.Instance.moveDir == GameplayManager.MoveDir.Right ? 1 : GameplayManager.Instance.moveDir == GameplayManager.MoveDir.Left ? -1 : 0) * speed * GameplayManager.Instance.deltaTime;
            MaterialPropertyBlock mpr = new MaterialPropertyBlock();
            // Reading the current block first keeps the _MainTex set in GenerateMesh while only
            // the offset is changed.
            GetComponent<Renderer>().GetPropertyBlock(mpr);
			mpr.SetVector("_MainTex_ST", new Vector4(1f, 1f, offset, 0f));
			GetComponent<Renderer>().SetPropertyBlock(mpr);
        }
    }



	//generate mesh automatically
	void GenerateMesh () {
        
		float outerRadius = radius;
		// The strip's thickness is orthographicSize minus cameraYOffset; e.g. radius 100, size 10,
		// offset 2 gives an inner radius of 92.
		float innerRadius = outerRadius - (Camera.main.orthographicSize - GameplayManager.cameraYOffset);

		// Arc width in degrees shrinks as the planet grows: radius 100 gives 7 degrees, radius 350
		// gives 2.
		float planetAngle = 700f / radius;

		// With planetAngle 7 and 10 points, steps is 1.4; the 5 pairs need 4 rotations, sweeping
		// 5.6 degrees from -3.5, just under planetAngle.
		float steps = (2f * planetAngle) / numMeshPoints;
        
        Vector3[] vertices = new Vector3[numMeshPoints];
        int[] triangles = new int[(numMeshPoints - 2) * 3];
        Vector2[] uv = new Vector2[numMeshPoints];
        
        Quaternion rotation = Quaternion.Euler(0f, 0f, -steps);

        //add points
        float i = -planetAngle/2f;
        // x uses sine and y uses cosine, so angle 0 points straight up along +y and the negative
        // start angle lies left of it.
        vertices[0] = new Vector3(Mathf.Sin(Mathf.Deg2Rad * i) * innerRadius, Mathf.Cos(Mathf.Deg2Rad * i) * innerRadius, 0f);
        uv[0] = new Vector2(0, 0);
        vertices[1] = new Vector3(Mathf.Sin(Mathf.Deg2Rad * i) * outerRadius, Mathf.Cos(Mathf.Deg2Rad * i) * outerRadius, 0f);
        uv[1] = new Vector2(0, 0.99f);
        
        int v = 0;
		// Integer division counts pairs minus one, so u runs from 0 to 1 across the pairs; 10
		// points give 5 pairs and a segment of 0.25.
		float uvSegment = 1f / (numMeshPoints / 2 - 1);
		float uvCounter = uvSegment;
        for (int p = 2; p < vertices.Length; p += 2)
        {
            vertices[p] = rotation * vertices[p - 2];
            uv[p] = new Vector2(uvCounter, 0);

            vertices[p+1] = rotation * vertices[p - 1];
            uv[p+1] = new Vector2(uvCounter, 0.99f);

            // Each new pair closes a quad with the previous pair as two triangles, six indices per
            // pass, filling the (n-2)*3 array exactly.
            triangles[v++] = p - 2;
            triangles[v++] = p - 1;
            triangles[v++] = p;
            triangles[v++] = p + 1;
            triangles[v++] = p;
            triangles[v++] = p - 1;
            uvCounter += uvSegment;
        }
        
        Mesh planetMesh = new Mesh();
        planetMesh.vertices = vertices;
        planetMesh.uv = uv;
        planetMesh.triangles = triangles;
        Vector3[] normals = new Vector3[vertices.Length];
        for (int t = 0; t < normals.Length; t++)
        {
            // All normals face -z, the flat side of the strip.
            normals[t] = Vector3.back;
        }
        planetMesh.normals = normals;

        //add rendering components
        if (GetComponent(typeof(MeshRenderer)) == null)
        {
            DestroyImmediate(GetComponent(typeof(MeshRenderer)));
            gameObject.AddComponent(typeof(MeshRenderer));
        }
        if (GetComponent(typeof(MeshFilter)) == null)
        {
            DestroyImmediate(GetComponent(typeof(MeshFilter)));
            gameObject.AddComponent(typeof(MeshFilter));
        }

        MeshFilter mesh_filter = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
        mesh_filter.mesh = planetMesh;
        
        if (planetMaterials != null && planetMaterials.Count > 0) {
            MaterialPropertyBlock mpr = new MaterialPropertyBlock();
            // Picks one list entry's main texture and applies it through a property block, so the
            // shared material itself is not changed.
            mpr.SetTexture("_MainTex", planetMaterials [Random.Range (0, planetMaterials.Count)].GetTexture ("_MainTex"));
            GetComponent<Renderer>().SetPropertyBlock(mpr);
        }
        
    }
    

	//generate glow around planet
	void GeneratePlanetGlow (){
		
		//clean up if there is an old planetObjects object
		if (transform.FindChild ("planetObjects") != null) {
			DestroyImmediate (transform.FindChild ("planetObjects").gameObject);
		}
		
		//create new planetObjects gameobject
		planetObjects = new GameObject ("planetObjects");
		planetObjects.transform.parent = transform;
		planetObjects.transform.localPosition = Vector3.zero;
		
		//creation
		planetGlow = Instantiate (planetGlowPrefab);
		planetGlow.name = "planet_glow";
		planetGlow.transform.parent = planetObjects.transform;
		planetGlow.transform.position = Vector3.zero;
		// Sits one unit along the holder's local z, behind or in front of the mesh depending on
		// the camera side.
		planetGlow.transform.localPosition = Vector3.forward;
		planetGlow.transform.localScale = new Vector3 (1f, 1f, 1f);
		// Glow scales with the planet at 0.917 of radius, e.g. radius 100 gives scale 91.7.
		planetGlow.transform.localScale = new Vector3 (radius, radius, radius) * 0.917f;
	}
	
	
	
	
	//generate layers that are spaced apart from whole planet
	void GenerateParallaxLayers (){
		
		//clean up if there is a layerholder
		if (transform.FindChild ("parallaxContainer") != null) {
			DestroyImmediate (transform.FindChild ("parallaxContainer").gameObject);
		}
		
		GameObject pLayer;
		
		//create new layerholder
		parallaxContainer = new GameObject ("parallaxContainer");
		parallaxContainer.transform.parent = transform;
		parallaxContainer.transform.localPosition = Vector3.zero;
		
		//add the layers
		for (int i = 0; i < parallaxLayers.Count; i++) {
			pLayer = Instantiate(parallaxLayers [i]);
			pLayer.transform.parent = parallaxContainer.transform;
			pLayer.transform.localPosition = Vector3.zero;
			// Every parallax prefab must carry a ParallaxLayer component, or GetComponent returns
			// null and this call throws.
			pLayer.GetComponent<ParallaxLayer> ().Generate (radius);			
		}

	}
	
	
	
	
	void GenerateSpawnRules () {

		//clean up if there are spawn rules already
		if (transform.FindChild ("spawnRules") != null) {
			DestroyImmediate (transform.FindChild ("spawnRules").gameObject);
		}
		
		//add spawnRules container
		spawnRules = new GameObject ("spawnRules");
		spawnRules.transform.parent = transform;
		spawnRules.transform.localPosition = Vector3.zero;


		//add spawnrules
		for (int i = 0; i < spawnRulesPrefabs.Count; i++) {
			// Rule prefabs keep their own local position; only the parent is set.
			GameObject curSpawnRule = Instantiate(spawnRulesPrefabs [i]);
			curSpawnRule.transform.parent = spawnRules.transform;
		}

	}
	
	
	
	//draw spawnpoints around the planet	
	void GenerateSpawnPoints () {
		
		//clean up if there are spawn points already
		if (transform.FindChild ("spawnPoints") != null) {
			DestroyImmediate (transform.FindChild ("spawnPoints").gameObject);
		}
		
		//add spawnPoints container
		spawnPoints = new GameObject ("spawnPoints");
		spawnPoints.transform.parent = transform;
		spawnPoints.transform.localPosition = Vector3.zero;

		if (autoSpawnPoints) {
			// Fills half the circumference at the given spacing; radius 100 and spacing 10 give
			// pi*100/10 = 31.4, truncated to 31.
			numSpawnPoints = (int)(Mathf.PI * radius / spawnPointDist);
		}
	
		//start adding spawnpoints, start angle
		spawnPointsList = new List<GameObject>();
		float x, y;
		float z = 0f;		

		float curDegree = -90f;
		// Runs numSpawnPoints+1 times so both ends, -90 and +90 degrees, get a point; with zero it
		// places only the -90 point.
		for (int i = 0; i < numSpawnPoints +1; i++) {

			// Points sit two camera heights above the surface, e.g. radius 100 and size 10 put
			// them at distance 120.
			x = Mathf.Sin(Mathf.Deg2Rad * curDegree) * (radius + Camera.main.orthographicSize * 2f);
			y = Mathf.Cos(Mathf.Deg2Rad * curDegree) * (radius + Camera.main.orthographicSize * 2f);

			GameObject pnt = new GameObject();
			pnt.transform.parent = spawnPoints.transform;
			pnt.transform.localPosition = new Vector3 (x, y, z);
			spawnPointsList.Add (pnt);
			pnt.name = "spawn point " + i;

			//next point
			curDegree += 180f / numSpawnPoints;
		}
	}


	
	void GenerateTeleporter () {
        
		//clean up if there is an old teleporter
		if (transform.FindChild ("teleporter") != null) {
			DestroyImmediate (transform.FindChild ("teleporter").gameObject);
		}
        
		GameObject newTeleporter = Instantiate (teleporterPrefab);

		//add teleporter to GameObject container
		teleporter = new GameObject ("teleporter");
		teleporter.transform.parent = planetObjects.transform;
        
		//pick a random angle
		float curAngle = Random.Range (0f, 360f);
        
		//do the math to place on planet
		float x = Mathf.Sin (Mathf.Deg2Rad * curAngle) * (radius + newTeleporter.GetComponentInChildren<Renderer> ().bounds.size.y/2f);
		float y = Mathf.Cos (Mathf.Deg2Rad * curAngle) * (radius + newTeleporter.GetComponentInChildren<Renderer> ().bounds.size.y/2f);

		//set parent/pos
		newTeleporter.transform.parent = teleporter.transform;
		teleporter.transform.localPosition = new Vector3 (x, y, 0f);

		Vector3 direction = teleporter.transform.position - this.transform.position;
        
		// Atan2 gives the outward direction's angle from +x; subtracting 90 turns the holder's
		// local up to point away from the planet centre.
		float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg - 90;
		teleporter.transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
        
		// Child 0 is the prefab instance, the holder's only child, kept hidden until
		// ActivateTeleporter.
		teleporter.transform.GetChild (0).gameObject.SetActive (false);

	}

	
	void GenerateBatteries () {
        
		//clean up if there are old batteries
		if (transform.FindChild ("batteries") != null) {
			DestroyImmediate (transform.FindChild ("batteries").gameObject);
		}
        
		
		//create new battery object holder
		batteries = new GameObject ("batteries");
		batteries.transform.parent = planetObjects.transform;
		batteries.transform.localPosition = Vector3.zero;
        
		//do a looped spawn
		float curAngle = Random.Range (25f,90f);
		for (int i = 0; i < numBatteries; i++) {

			// Each step adds 25 to 25+360/n degrees; with 4 batteries that is 25 to 115, and
			// passing 335 restarts near 25 to 90, so the 50-degree band around the top stays
			// empty.
			curAngle += Random.Range (25f, 25f + 360f / numBatteries);
            if (curAngle > 335f){
                curAngle = Random.Range(25f, 90f);
            }
            
            GameObject newBattery = Instantiate (batteryPrefab);
            
            //compute position
            float x = Mathf.Sin (Mathf.Deg2Rad * curAngle) * (radius + newBattery.GetComponentInChildren<Renderer> ().bounds.size.y/2f);
            float y = Mathf.Cos (Mathf.Deg2Rad * curAngle) * (radius + newBattery.GetComponentInChildren<Renderer> ().bounds.size.y/2f);  
			
			newBattery.transform.parent = batteries.transform;
			newBattery.transform.localPosition = new Vector3 (x, y, 0f);

			Vector3 direction = newBattery.transform.position - this.transform.position;
			float angle = Mathf.Atan2 (direction.y, direction.x) * Mathf.Rad2Deg - 90;
			newBattery.transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);
		}
	}


	//wrapper function for activtating teleporter action
	public void ActivateTeleporter(){
		// The child is shown first because GetComponentInChildren skips inactive objects by
		// default, so the controller would not be found while hidden.
		teleporter.transform.GetChild (0).gameObject.SetActive (true);
		GetComponentInChildren<TeleporterController> ().activate ();
	}
	
}
