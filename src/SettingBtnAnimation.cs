using UnityEngine;
using DG.Tweening;

/// <summary>
/// Slides one settings button out from under the settings button to its open position, and back.
/// </summary>
public class SettingBtnAnimation : MonoBehaviour
{
	public Vector2 openPosition;

	public void MoveForward()
	{
		GetComponent<RectTransform>().DOAnchorPos(openPosition, 0.3f).SetEase(Ease.OutBack);
	}

	public void MoveBackward()
	{
		// Hidden again once it is back under the settings button.
		GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.3f).SetEase(Ease.InBack).OnComplete(() => gameObject.SetActive(false));
	}
}
