/*
 * Reads keyboard, touch and mouse input each frame and sends movement commands through
 * SendMessage, by the names SwitchDir and SetMoveDir, which GameplayManager provides. Escape is
 * forwarded as a Back click in every state; all other input is ignored unless gameplay is Running.
 * One scheme toggles direction per tap or key press, the other steers while a touch, arrow key or
 * mouse drag is held.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	public enum InputScheme { TapToSwitchDirection, TapToMove };

	/// <summary>
	/// Zero means any horizontal mouse movement at all counts as a drag.
	/// </summary>
	const float moveEpsilon = 0f;
	Vector2 lastPos;
	public InputScheme inputScheme;

	void Start () {
		lastPos = new Vector2(GameplayManager.Instance.GetPlayerX(), 0);
	}

	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Game.UniqueInstance.MainLogicFlow.State.OnGlobalClick("Back");
        }

        if (GameplayManager.Instance.getState() != GameplayManager.State.Running)
        {
            return;
        }
        if (inputScheme == InputScheme.TapToSwitchDirection)
        {
            if(Input.touchCount > 0)
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                    gameObject.SendMessage("SwitchDir");
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.A))
                    gameObject.SendMessage("SwitchDir");
        } else if(inputScheme == InputScheme.TapToMove) {
			for(int i=0;i<Input.touchCount;++i) {
				if( (Input.GetTouch(i).phase == TouchPhase.Began) ||
				    (Input.GetTouch(i).phase == TouchPhase.Moved) ||
				    (Input.GetTouch(i).phase == TouchPhase.Stationary))
                {
                    // Touches in the upper half of the screen are ignored; the decision reads only
                    // the first touch, whichever touch matched.
                    if (Input.GetTouch(0).position.y > Screen.height / 2.0f)
                        return;
                    // A touch exactly on the vertical centre line sends nothing.
                    if (Input.GetTouch(0).position.x < Screen.width / 2.0f) {
                        gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.Left);
                    } else if(Input.GetTouch(0).position.x > Screen.width / 2.0f) {
                        gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.Right);
                    }
                }
			}
            
            // Any touch takes priority, so keys and the mouse are read only with no fingers down.
            if(Input.touchCount > 0) {
                return;
            }

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.Left);
                return;
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.Right);
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                // The first drag is measured from the player's screen x, so pressing to the right
                // of the player moves Right.
                lastPos = new Vector2(GameplayManager.Instance.GetPlayerX(), 0);
            }
            if (Input.GetMouseButton(0))
            {

                if (Mathf.Abs((lastPos.x - Input.mousePosition.x)) > moveEpsilon)
                {
                    if (Input.mousePosition.y > Screen.height / 2.0f)
                        return;
                    if (lastPos.x < Input.mousePosition.x)
                    {
                        gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.Right);

                    }
                    if (lastPos.x > Input.mousePosition.x)
                    {
                        gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.Left);
                    }
                    // Later frames compare with the previous mouse position instead.
                    lastPos = Input.mousePosition;
                }
            }
            else
            {
                // Releasing the mouse stops movement; held arrow keys return earlier and are not
                // affected.
                gameObject.SendMessage("SetMoveDir", GameplayManager.MoveDir.NoMovement);

            }	
		}
	}
}
