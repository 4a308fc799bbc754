/// <summary>
/// Event payload: a type string, optional parameters, and a target that the constructor leaves
/// null.
/// </summary>
public class  UEvent{

	public string eventType;

	public object eventParams;

	public object target;

	public UEvent(string eventType,object eventParams = null){
		this.eventType = eventType;
		this.eventParams = eventParams;
	}
}
