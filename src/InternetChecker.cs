using System.Collections;
using UnityEngine;

/// <summary>
/// Checks the connection with one GET to url and reports whether it answered without error in
/// time.
/// </summary>
public class InternetChecker : MonoBehaviour
{
	public string url = "http://localhost/";

	/// <summary>
	/// Seconds of scaled game time, as in FileDownloader.
	/// </summary>
	public float timeOut = 5f;

	public delegate void OnInternetCheckerDoneDelegate(bool hasInternet);
	public event OnInternetCheckerDoneDelegate OnInternetCheckerDone;

	public void StartChecking()
	{
		StartCoroutine(_Check());
	}

	private IEnumerator _Check()
	{
		WWW www = new WWW(url);
		float elapsedTime = 0f;
		while (!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			if (elapsedTime > timeOut)
			{
				break;
			}
			yield return null;
		}
		bool hasInternet = www.isDone && string.IsNullOrEmpty(www.error);
		www.Dispose();

		if (OnInternetCheckerDone != null)
		{
			OnInternetCheckerDone(hasInternet);
		}
	}
}
