/// <summary>
/// A local date and time as plain numbers, so LitJson can store it.
/// </summary>
[System.Serializable]
public class CustomDate
{
	public int year;
	public int month;
	public int day;
	public int hour;
	public int minute;
	public int second;
}
