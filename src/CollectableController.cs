/*
 * Drives a pooled pickup through its life on a planet. It falls toward a target object, then
 * either goes back to its pools or becomes a child of the planet's object container, where it
 * bounces, rests, blinks and expires. LateUpdate is the per-frame entry point: it discards the
 * pickup when it sits below the planet centre's height or inside its surface, resets rotation,
 * then runs StateUpdate. Timing uses GameplayManager's own deltaTime, which is zero while paused.
 * The pickup and its target object always go back to their two pools together.
 */
using UnityEngine;

public class CollectableController : Collectable {

	public GameObject planetTarget;
    public GameObject planet;

    /// <summary>
    /// Used twice: as the falling speed toward the target and as the first upward velocity of the
    /// bounce.
    /// </summary>
    public float speed;
    
    public ObjectPool objectPool;
    public ObjectPool targetPool;
    /// <summary>
    /// Overwritten in Start from the planet's Planet component, so an inspector value here has no
    /// lasting effect.
    /// </summary>
    public float planetRadius;

    /// <summary>
    /// Counts down from lifetime once the pickup lands; it also drives the blinking near expiry.
    /// </summary>
    float timer;
    public float lifetime;

	/// <summary>
	/// Height of the first child renderer; half of it is added to the planet radius to test for
	/// contact with the surface.
	/// </summary>
	float sizeY;

	const int maxJumps = 6;
	int numJumps;

	/// <summary>
	/// Each bounce keeps half the vertical speed, e.g. 4, then 2, 1, 0.5.
	/// </summary>
	const float velocityLossPercent = .5f;

	const float speedX = 0.25f;
	const float blinkTreshhold = 1f;
	Vector2 velocity;
	
	/// <summary>
	/// Gravity acts along world y only, not toward the planet centre.
	/// </summary>
	const float accY = -7.5f;

	SoundPlayer soundPlayer;

	// Use this for initialization
	void Start () {	
		// Requires planet to be assigned and to carry a Planet component, and a Renderer somewhere
		// in the children.
		planetRadius = planet.GetComponent<Planet>().radius;
		sizeY = GetComponentInChildren<Renderer>().bounds.size.y;

        state = CollectableState.Falling;
		if(GameObject.Find ("SoundPlayer") != null) {
			soundPlayer = GameObject.Find("SoundPlayer").GetComponent<SoundPlayer>();
		}
	}

    /// <summary>
    /// The state blocks run in sequence, not as an else chain, so a state entered in one block is
    /// handled by the later blocks in the same frame.
    /// </summary>
    public override void StateUpdate() {
		float deltaTime = GameplayManager.Instance.deltaTime;

        if (state == CollectableState.MoveToTarget) {
            base.StateUpdate(state);
        }

        if (state == CollectableState.Falling)
        {
            Vector3 newPos = transform.position;
            // Moves at most speed * deltaTime toward the target each frame.
            newPos = Vector2.MoveTowards(transform.position, planetTarget.transform.position, speed * deltaTime);
            // When the target is at or above the planet centre's height, x snaps to the target's
            // x, so the pickup drops straight down in world y onto it.
            if(planetTarget.transform.position.y >= planet.transform.position.y) {
                newPos.x = planetTarget.transform.position.x;
            }
            transform.position = newPos;

            // Contact test against the planet centre. With radius 12 and sizeY 1, contact starts
            // at distance 12.5 or less.
            if (Vector2.Distance(transform.position, planet.transform.position) <= planetRadius + (sizeY / 2f))
            {
                // A target below the planet centre means the pickup never lands; it is pooled on
                // contact.
                if(planetTarget.transform.position.y < planet.transform.position.y) {
                    ReturnToPool();
                } else {
				    // Set only here, so lifetime covers the bouncing and on-ground phases
				    // together.
				    timer = lifetime;

				    // Parenting to the planet's object container makes the pickup follow the
				    // planet's transform.
				    transform.parent = planet.GetComponent<Planet>().planetObjects.transform;

				    state = CollectableState.Bouncing;
				    OnStateStarted(CollectableState.Bouncing);
                }
            }
        }

		if(state == CollectableState.Bouncing) {
			Vector3 newPos = transform.position;
			newPos.y += velocity.y * deltaTime;
			velocity.y += accY * deltaTime;

			newPos.x += velocity.x * deltaTime;
			transform.position = newPos;

			// Bounces only while moving downward. Otherwise a pickup still inside the contact zone
			// just after a bounce would be reflected back down on the next frame.
			if(Vector2.Distance(transform.position, planet.transform.position) <= planetRadius + (sizeY / 2f) && velocity.y < 0f) {
				// Example: arriving at -3 leaves at +1.5 after the 0.5 loss.
				velocity.y = -velocity.y * velocityLossPercent;
				numJumps++;

				// After six contacts the pickup stops moving and waits in OnGround until the timer
				// runs out.
				if(numJumps >= maxJumps) {         
					state = CollectableState.OnGround;
					OnStateStarted(CollectableState.OnGround);
				}
			}

			// The timer keeps running while bouncing, so a lifetime shorter than the bounce
			// sequence pools the pickup in mid-air.
			timer -= deltaTime;

			if(timer < 0) {
				ReturnToPool();				
			}
		}

		if(state == CollectableState.OnGround) {
			timer -= deltaTime;
			if(timer < 0) {
				ReturnToPool();				
			}
		}

        // A pickup in Collecting is pooled on its next StateUpdate.
        if (state == CollectableState.Collecting)
        {
            ReturnToPool();
        }

		// Below one second left, visibility toggles every 0.1 s: timer 0.85 gives 8 (shown), 0.75
		// gives 7 (hidden).
		if(timer < blinkTreshhold) {
			if(state == CollectableState.Bouncing || state == CollectableState.OnGround) {
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				foreach(Renderer r in renderers) {
					r.enabled = ((int)(timer * 10f) % 2 == 0 ? true : false);
				}
			}
		}
	}

    void LateUpdate()
    {
		// While paused, neither the out-of-bounds check nor any state runs.
		if(GameplayManager.Instance.getState() == GameplayManager.State.Paused) {
			return;
		}
        if (planet == null)
        {
            return;
        }


        // Pooled when it sits below the planet centre's height or sinks more than half its height
        // into the surface. The Idle check keeps an already pooled pickup from being returned
        // again.
        if (transform.position.y < planet.transform.position.y ||
            Vector3.Distance(transform.position, planet.transform.position) < planetRadius - (sizeY / 2f))
        {
            if (state != CollectableState.Idle)
            {
                ReturnToPool();
            }    
        }
        
        // Keeps the pickup upright in world space whatever its parent's rotation.
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        StateUpdate();
    }

    public override void OnStateStarted(CollectableState newState)
    {
        if (newState == CollectableState.MoveToTarget)
        {
            // MoveToTarget sets the first child renderer's _Color to opaque white through a
            // property block, which overrides the colour for this renderer only.
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            Renderer mesh = GetComponentInChildren<Renderer>();
            mesh.GetPropertyBlock(block);
            Color col = Color.white;
            col.a = 1;
            block.SetColor("_Color", col);
            mesh.SetPropertyBlock(block); 
        }
		else if(newState == CollectableState.Bouncing) {
			// Picks left or right at random at speedX, with the upward speed taken from speed.
			velocity = new Vector2( (Random.Range(0f, 1f) > .5f ? 1 : -1) * speedX, speed);
			numJumps = 0;
		}
        
    }

    /// <summary>
    /// Setting Idle here is what stops LateUpdate from returning the same objects again.
    /// </summary>
    public void ReturnToPool()
    {
        objectPool.ReturnObject(gameObject);
        targetPool.ReturnObject(planetTarget);
        state = CollectableState.Idle;
    }
}
