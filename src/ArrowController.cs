/*
 * Points an on-screen arrow toward the next objective whenever that objective is outside the
 * camera view. Show measures the arrow sprite's width in screen pixels and fixes two anchor
 * points, one near each side of the screen. While visible, LateUpdate re-picks the target every
 * frame, hides the arrow if there is none, and otherwise flips it toward the target's side of the
 * player. FindNearestObjective chooses among the battery children, falls back to the teleporter
 * when none are left, and clears the target once it is on screen. Show needs spRenderers, which
 * Start fills.
 */
using UnityEngine;

public class ArrowController: MonoBehaviour {

    private GameObject target;
    public GameObject player;
    public GameObject batteries;
    public GameObject teleporter;

    private float arrowSizeX;
    private SpriteRenderer[] spRenderers;
    private Vector3 leftPos;
    private Vector3 rightPos;
    private bool visible;

	public void Show() {
        visible = true;

        for (int i = 0; i < spRenderers.Length; i++) {
            spRenderers[i].enabled = true;
        }

        // Reset the scale first so a left-side flip of -1 does not enter lossyScale and the
        // measured width.
        transform.localScale = Vector3.one;

        // Sprite pixel size divided by pixels per unit gives its world size at scale 1, e.g. 64 px
        // at 100 ppu is 0.64 units.
        Vector2 unities = this.transform.Find("arrow_idle").GetComponentInChildren<SpriteRenderer>().sprite.rect.size / this.transform.Find("arrow_idle").GetComponentInChildren<SpriteRenderer>().sprite.pixelsPerUnit;
        Vector3 arrowWorldSize = unities;
        arrowWorldSize.x *= transform.lossyScale.x;
        arrowWorldSize.y *= transform.lossyScale.y;

        // Half the world size over orthographicSize equals size over visible height (2 *
        // orthographicSize), a viewport fraction; x is also divided by aspect because the visible
        // width is aspect times the height.
        Vector3 arrowViewSize = (0.5f * arrowWorldSize) / Camera.main.orthographicSize;
       
        arrowViewSize.x /= Camera.main.aspect;

        Vector3 arrowScreenSize = new Vector3(arrowViewSize.x * Camera.main.pixelWidth, arrowViewSize.y * Camera.main.pixelHeight, 0) * 0.5f;
        // Halving then doubling leaves the full pixel width: with ortho 5, aspect 16/9 and 1920
        // px, 0.64 units gives about 69 px.
        arrowSizeX = arrowScreenSize.x * 2;

        // Each anchor sits one arrow width in from its screen edge, at a third of the screen
        // height (integer division), 2 units from the camera.
        leftPos = Camera.main.ScreenToWorldPoint (new Vector3(arrowSizeX, Screen.height/3, 2));
        rightPos = Camera.main.ScreenToWorldPoint (new Vector3(Screen.width-arrowSizeX, Screen.height/3, 2));

        FindNearestObjective();
    }

    public void Hide() {
        visible = false;

        for (int i = 0; i < spRenderers.Length; i++) {
            spRenderers[i].enabled = false;
        }
    }

	void Start () {
        visible = false;
        spRenderers = GetComponentsInChildren<SpriteRenderer> ();
	}

	void LateUpdate () {

        if (!visible)
            return;

	    FindNearestObjective();

        // A null target means the objective is already on screen.
        if (target == null) {
            for (int i = 0; i < spRenderers.Length; i++) {
                spRenderers[i].enabled = false;
            }
            return;
        }
        else {
            for (int i = 0; i < spRenderers.Length; i++)
            {
                spRenderers[i].enabled = true;
            }
        }

        // The arrow faces right at the right anchor; otherwise x is mirrored and it sits at the
        // left anchor.
        if (target.transform.position.x > player.transform.position.x) {
            transform.localScale = Vector3.one;
            transform.position = rightPos;
        } 
        else {
            transform.localScale = new Vector3(-1, 1, 1);
            transform.position = leftPos;
        }

	}

    void FindNearestObjective() {

        if (batteries.transform.childCount == 0) {
            target = teleporter;
            transform.Find("arrow_idle").gameObject.SetActive(false);
            transform.Find("teleporter_active_arrow").gameObject.SetActive(true);
        }
        else {
            transform.Find("arrow_idle").gameObject.SetActive(true);
            transform.Find("teleporter_active_arrow").gameObject.SetActive(false);
            float minY = float.MaxValue;
            // The smallest player.y minus battery.y picks the child with the highest y, not the
            // nearest one.
            for (int i = 0; i < batteries.transform.childCount; i++) {
                float diff = player.transform.position.y - batteries.transform.GetChild(i).transform.position.y;
                if (diff < minY) {
                    minY = diff;
                    target = batteries.transform.GetChild(i).transform.gameObject;
                }
            }
        }

        Vector3 targetViewPortPos = Camera.main.WorldToViewportPoint(target.transform.position);
        // Visible means in front of the camera and strictly inside the 0..1 viewport on both axes.
        bool isVisible = targetViewPortPos.z > 0
        && targetViewPortPos.x > 0 && targetViewPortPos.x < 1
        && targetViewPortPos.y > 0 && targetViewPortPos.y < 1;

        if (isVisible) {
            target = null;
            transform.Find("arrow_idle").gameObject.SetActive(false);
            transform.Find("teleporter_active_arrow").gameObject.SetActive(false);
        }
    }
}
