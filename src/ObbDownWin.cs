/*
 * Shows resource-package download progress by polling ObbHttpManager every frame. Percent and
 * speed are resampled every 30 frames. Size, remaining time and error text are rebuilt each frame
 * from those samples, and a reported success restarts the game.
 */
using UnityEngine;

public class ObbDownWin : MonoBehaviour {

	public UISprite LogoSprite;
	public UIProgressBar ProgressBar;
	public UILabel DescLabel1;
	public UILabel DescLabel2;
	public UILabel DescLabel3;
	public UILabel DescLabel4;

	private int frames = 0;
	private float timeleft = 0.0f; 
	private int speed = 0;
	private float progress = 0;

	private bool _init = false;

	void Awake ()
	{
		_init = true;
	}

	void Start () {
		DescLabel4.text = "Downloading resources. Please wait.";	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_init != true) {
			return;
		}

		timeleft -= Time.unscaledDeltaTime; 
		frames++;
		
		if(frames >= 30) {
			frames = 0;
			// Holds a whole percent, so 0.537 becomes 53 and the bar moves in 1% steps.
			progress = (int)(ObbHttpManager.instance.progress * 100);
			speed = ObbHttpManager.instance.speed;
		}

		if (ObbHttpManager.instance.size > 0)
		{
			// size is in bytes; the downloaded part comes from the sampled percent and is shown in
			// whole megabytes.
			string leftSize = (int)(progress / 100f * ObbHttpManager.instance.size  / 1024f/ 1024f) + "MB";
			string rightSize = ObbHttpManager.instance.size / 1024 / 1024 + "MB";
			string SizeStr = string.Empty + leftSize + " / " + rightSize;

			if (ObbHttpManager.instance.exitGame == false && speed > 0) {
				double totalKb = System.Convert.ToDouble(ObbHttpManager.instance.size);
				double lastKb = totalKb - totalKb * progress / 100f;
				
				// Remaining bytes divided by 1024 and by the kb/s speed give seconds: 200 MB at
				// 50% and 512 kb/s leaves 102400 KB, or 200 s, shown as 00:03:20.
				lastKb = lastKb / 1024 / speed;
				
				int lastD = (int)System.Math.Floor(lastKb);
				// With under one second remaining, no time is appended.
				if (lastD > 0)
				{
					System.TimeSpan nspan = new System.TimeSpan(0, 0, lastD);
					string HintHour = "00";
					string HintMinute = "00";
					string HintSecond = "00";
					// Each of hours, minutes and seconds is zero-padded to two digits and stays 00
					// when zero.
					if (nspan.Hours > 0)
					{
						if (nspan.Hours > 0 && nspan.Hours < 10)
						{
							HintHour = "0" + nspan.Hours;
						}
						else
						{
							HintHour = nspan.Hours + string.Empty;
						}
					}
					
					if (nspan.Minutes > 0)
					{
						if (nspan.Minutes > 0 && nspan.Minutes < 10)
						{
							HintMinute = "0" + nspan.Minutes;
						}
						else
						{
							HintMinute = nspan.Minutes + string.Empty;
						}
					}
					
					if (nspan.Seconds > 0)
					{
						if (nspan.Seconds > 0 && nspan.Seconds < 10)
						{
							HintSecond = "0" + nspan.Seconds;
						}
						else
						{
							HintSecond = nspan.Seconds + string.Empty;
						}
					}
					string SurplusTime = "Time remaining: " + HintHour + ":" + HintMinute + ":" + HintSecond;
					SizeStr = SizeStr + "     (" + SurplusTime + ")";
				}
			}
			DescLabel3.text = SizeStr;
		}
		else {
			DescLabel3.text = string.Empty;
		}
		ProgressBar.value = progress / 100f;
		DescLabel1.text = progress + "%(" + speed + "kb/s)";
		if (ObbHttpManager.instance.loadSuccess) {
            // Cleared first so the restart is requested only once.
            ObbHttpManager.instance.loadSuccess = false;
			GameManager.instance.DllUpdateRestartGame();
		}

		if (ObbHttpManager.instance.loadFail) {
			string DescStr= ObbHttpManager.instance.errorString;
			DescLabel2.text = DescStr;
		}
	}

	public void ShowWin()
	{
		this.gameObject.SetActive(true); 
	}

	public void CloseWin()
	{
		if(this.gameObject != null)
		{
			this.gameObject.SetActive(false); 
			Destroy(this.gameObject);
		}
	}

}
