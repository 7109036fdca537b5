/// <summary>
/// Observer of a StateMachine's changes and finished states.
/// </summary>
public interface INotifyState
{
	void StateChanged (IState prev, IState next);

	void StateFinished (IState state);
}
