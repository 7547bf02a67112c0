/// <summary>
/// Carries one network message: a numeric code, a string body, a from-server flag and a timestamp.
/// </summary>
public class MessageBaseBean {
	public int code;
	public string body;
	public bool fromserver;
	public long timestamp;
}
