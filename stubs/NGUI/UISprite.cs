// Replacement of NGUI: a sprite widget that shows an atlas sprite by name.
public class UISprite : UIWidget
{
    public string spriteName;
}
