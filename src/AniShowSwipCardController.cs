using UnityEngine;

public class AniShowSwipCardController : MonoBehaviour 
{

    public static AniShowSwipCardController Instance; 

	public Animator animatorController;

	// Use this for initialization
	void Awake ()
	{
		Instance=this;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public  void eventEndShowCard()
    {
        animatorController.SetInteger("State", 0);
    }

	public void onShowAni3Card()
    {
        animatorController.SetInteger("State", 1);
    }

    public void onShowAni5Card()
    {
        animatorController.SetInteger("State", 2);
    }

    public void onShowAniStand()
    {
        animatorController.SetInteger("State", 0);
    }

}
