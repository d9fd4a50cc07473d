using UnityEngine;

public class JalviviaScene : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// 戻るボタンを押した時のアクション処理.
    /// </summary>
    private void OnClickBaseButton()
    {
        // Goes back through CommonScene, with NextScene set to Title in the same handler.
        Application.LoadLevel("CommonScene");
        GameManager.NextScene = GameManager.Scenes.Title;
    }
	
}
