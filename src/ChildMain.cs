/*
 * Base for components set up by GameMain. OnInitialize stores the GameMain, runs the subclass
 * Initialize hook, then sets isInitialize.
 */
using UnityEngine;

public class ChildMain : MonoBehaviour
{
	protected GameMain gameMain;
	protected bool isInitialize;
    public void OnInitialize(GameMain gameMain)
    {
        this.gameMain = gameMain;
		Initialize();
		isInitialize = true;
    }

    protected virtual void Initialize() { }
    
    void Start()
    {

    }
    
    void Update()
    {

    }
}
