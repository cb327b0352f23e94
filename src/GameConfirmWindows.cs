/*
 * Declares a confirm window type whose Awake and Start only call the base Windows class.
 */
using UnityEngine;
using GameFrameWork;

public class GameConfirmWindows : Windows
{
	private UILabel winTitle;
	private UILabel content;
	private GameObject btnOk;
	private GameObject btnCancen;

	protected override void Awake ()
	{
		base.Awake ();

	}

	protected override void Start ()
	{
		base.Start ();


	}
}
