/*
 * Label timer with two modes. RunDown subtracts frame time from a float and fires finishAction
 * once when it drops below zero. RunUp shows whole seconds since a clock start. Update works only
 * while running is true, so callers can freeze it by clearing that field.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCountDown : MonoBehaviour
{

	const int RUN_DOWN = 0;
	const int RUN_UP = 1;

	public bool running = false;
	int mode = RUN_DOWN;
	float timeRemain = 0;
	long time_start;
	System.Action finishAction;

	bool countDownTo1 = false;

	Text label;

	void Awake()
	{
		label = GetComponent<Text>();
	}

	public void SetText(string text)
	{
		if (label != null)
		{
			label.text = text;
		}
	}

	public void RunUp()
	{
		mode = RUN_UP;
		time_start = AppUtils.CurrentTimeMiliseconds() / 1000;
		if (label != null)
		{
			label.text = AppUtils.FormatTime(0);
		}
		running = true;
	}

	public void RunDown(float time, System.Action finishAction, bool countDownTo1 = false)
	{
		mode = RUN_DOWN;
		this.finishAction = finishAction;
		// RunDown leaves the label unchanged; the first Update writes it.
		timeRemain = time;
		this.countDownTo1 = countDownTo1;
		running = true;
	}

	// Update is called once per frame
	public void Update ()
	{
		if (!running)
			return;

		if (mode == RUN_UP)
		{
			float timeCount = AppUtils.CurrentTimeMiliseconds() / 1000 - time_start;

			if (label != null)
			{
				label.text = ((int) timeCount).ToString();
			}
		}
		else 
		{

			timeRemain -= Time.deltaTime;

			// running is cleared before finishAction, so a callback that calls RunDown again
			// starts a fresh run instead of being stopped.
			if (timeRemain < 0)
			{
				running = false;
				if (finishAction != null)
				{
					finishAction();
				}
			}
			else if (label != null)
			{
				// Shows the truncated seconds, plus one with countDownTo1. With 2.4 s left it
				// reads 2, or 3 with countDownTo1. With countDownTo1 the label never reads 0
				// before expiry.
				label.text = ((int) timeRemain + (countDownTo1 ? 1 : 0)).ToString();
			}
		}
    }

	public float GetRemainTime()
	{
		if (mode == RUN_UP)
		{
			return AppUtils.CurrentTimeMiliseconds() / 1000 - time_start;
		}

		// In down mode this is the seconds left and can be negative after expiry; in up mode it is
		// the elapsed seconds.
		return timeRemain;
	}


}
