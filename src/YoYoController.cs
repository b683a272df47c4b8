/*
 * Drops a rope-hung icon for another game and keeps it wobbling. ShowYoYo puts the image of the
 * entry at ThirdParties.i.showYoyoCounter on every child Image and tweens the rope from posY down
 * to finalY. HideYoyo tweens it back up, and YoyoClicked opens the link of that same entry.
 */
using UnityEngine;

public class YoYoController : MonoBehaviour
{
    float counter, scaleX, scaleY;
    float posY;
    public static YoYoController _obj;
    public GameObject rope;
    private float _size;
    public float finalY;
    public bool isYoyoVisible;

    void Start()
    {
        _size = 0.7f;
        posY = 7;
        _obj = this;
        if (Application.loadedLevelName == "IntroScreen" || Application.loadedLevelName == "GameWin")
            ShowYoYo();
    }

    public void GetTextureForYoYo()
    {
        if (ThirdParties.i.YoYoActive == 1)
        {
            Texture2D tempTexture = (Texture2D)ThirdParties.i.yoyoGamesList[ThirdParties.i.showYoyoCounter].image;
            // Cuts a 100 by 100 region from the texture's corner, so the image must be at least
            // that size.
            Sprite tempSprite = Sprite.Create(tempTexture, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));

            UnityEngine.UI.Image[] imgs = transform.GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image img in imgs)
            {
                img.sprite = tempSprite;
            }
        }
    }


    void Update()
    {
        counter += 0.01f;
        // With _size 0.7 this gives a scale between 0.685 and 0.785; cosine on Y keeps the two
        // axes out of step.
        scaleX = ((Mathf.Sin(counter * 10) + _size) / 2) * 0.1f + _size;
        scaleY = ((Mathf.Cos(counter * 10) + _size) / 2) * 0.1f + _size;
        transform.localScale = new Vector3(scaleX, scaleY, 1);

        // At about 10π the angle is near 100π, whole cycles, so the reset causes no visible jump.
        if (counter > 31.415928f) counter = 0;
    }

    public void ShowYoYo()
    {
        // Drops on its rope only when the server turns it on and has a game for it.
        if (ThirdParties.i.YoYoActive == 1 && ThirdParties.i.yoyoGamesList.Count > 0)
        {
            GetTextureForYoYo();
            // Starts from posY every time so the full drop always plays.
            rope.transform.position = new Vector3(rope.transform.position.x, posY, 0);
            iTween.MoveTo(rope, iTween.Hash("y", finalY, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack));
            isYoyoVisible = true;
        }
    }

    public void HideYoyo()
    {
        iTween.MoveTo(rope, iTween.Hash("y", posY, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack));
        isYoyoVisible = false;
    }

    public void YoyoClicked()
    {
        Application.OpenURL(ThirdParties.i.yoyoGamesList[ThirdParties.i.showYoyoCounter].game_Link);
    }
}
