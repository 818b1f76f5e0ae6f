/*
 * Animated loading label. While running, a coroutine cycles the Text through one, two and three
 * dots, and SetRunning starts or stops it. Start applies the inspector value of running, so the
 * label can begin already animated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextLoading : BaseBehaviour
{
	public bool running = false;
	Coroutine loadingCoroutine;

	public override void Start ()
	{
		base.Start();

		SetRunning(running);
	}

	/// <summary>
	/// Never exits on its own. The first change comes after 0.5 s, so until then the label keeps
	/// its earlier text.
	/// </summary>
	public IEnumerator EffectLoading ()
	{
		while (true)
		{
			yield return new WaitForSeconds (0.5f);
			GetComponent <Text>().text = "LOADING.";
			yield return new WaitForSeconds (0.5f);
			GetComponent <Text>().text = "LOADING..";
			yield return new WaitForSeconds (0.5f);
			GetComponent <Text>().text = "LOADING...";
			// Because of this final wait, "LOADING..." stays for 1 s and the other two texts for
			// 0.5 s each, a 2 s cycle.
			yield return new WaitForSeconds (0.5f);
		}
	}

	/// <summary>
	/// A call with true while running stops the earlier coroutine before starting a new one.
	/// </summary>
	public void SetRunning (bool running)
	{
		this.running = running;
		if (running)
		{
			if (loadingCoroutine != null)
			{
				StopCoroutine(loadingCoroutine);
			}
			loadingCoroutine = StartCoroutine (EffectLoading ());
		}
		else if (loadingCoroutine != null)
		{
			StopCoroutine(loadingCoroutine);
			loadingCoroutine = null;
		}
	}
}
