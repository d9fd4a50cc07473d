using UnityEngine;
public class TestTextureObject :  MonoBehaviour
{
    private GameObject testImageList;
    
    void Awake()
    {

    }
    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
