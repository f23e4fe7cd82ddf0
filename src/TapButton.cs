/*
 * Unity component for one category tab that passes its TapType to any onClick listener and
 * switches between a selected and an unselected look.
 */
using UnityEngine;

public class TapButton : MonoBehaviour {
    public HDDefine.CategoryTapButtonType TapType;
    public System.Action<HDDefine.CategoryTapButtonType> onClick;

    public UISprite selectImage;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Does nothing when no listener is attached.
    /// </summary>
    public void TapClickEvent() {
        if (onClick != null) onClick(TapType);
    }

    /// <summary>
    /// Select and UnSelect always set the HDButton and the selectImage highlight to opposite
    /// enabled states.
    /// </summary>
    public void Select() {
        this.GetComponent<HDButton>().enabled = false;
        this.selectImage.enabled = true;
    }

    public void UnSelect() {
        this.GetComponent<HDButton>().enabled = true;
        this.selectImage.enabled = false;
    }
}
