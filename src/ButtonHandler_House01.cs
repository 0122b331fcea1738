/*
 * Button handlers that move between the demo scenes and the AR scene through SceneChanger, which
 * ignores a request for the scene already open.
 */
using UnityEngine;

public class ButtonHandler_House01 : MonoBehaviour
{
    public void OnClick_Prev01()
    {
        SceneChanger.ChangeScene( "Demo01" );
    }

    public void OnClick_Next01()
    {
        SceneChanger.ChangeScene("Demo02");
    }

    public void OnClick_Prev02()
    {
        SceneChanger.ChangeScene("Demo02");
    }

    public void OnClick_Next02()
    {
        SceneChanger.ChangeScene("Demo03");
    }
    
    public void OnClick_GoAR()
    {
        SceneChanger.ChangeScene("World_Toy_AOS");
    }
}
