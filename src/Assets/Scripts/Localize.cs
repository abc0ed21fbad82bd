/*
 * At Start, adjusts this UI object for the language stored in the shared ConfigData, which holds
 * an int compared against ConfigData.Language values. It adds a per-language offset to the local
 * position and, if an Image component is present, swaps in the sprite assigned for that language.
 * Unrecognised language values fall to the default cases and change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour
{
	[Header("ConfigData")]
	[SerializeField]
	private ConfigData configData;

	/// <summary>
	/// Offsets are added to the authored local position, not assigned, so a zero vector leaves the
	/// object where it was placed.
	/// </summary>
	public Vector3 m_Position_Kor;
	public Vector3 m_Position_En;
	public Vector3 m_Position_Jp;
	public Vector3 m_Position_Fr;
	public Vector3 m_Position_Zh_cht;
	public Vector3 m_Position_Zh_chs;

	// localize using sprite
	public Sprite m_Image_Kor;
	public Sprite m_Image_En;
	public Sprite m_Image_Jp;
	public Sprite m_Image_Fr;
	public Sprite m_Image_Zh_cht;
	public Sprite m_Image_Zh_chs;

	private void Start()
	{
		//localize text position mod
		switch (configData.language)
		{
			case (int)ConfigData.Language.Kor:
				// Runs once per Start, so re-enabling does not repeat the shift, but a new
				// instance of the object is shifted again from its prefab position.
				transform.localPosition += m_Position_Kor;
				break;

			case (int)ConfigData.Language.En:
				transform.localPosition += m_Position_En;
				break;

			case (int)ConfigData.Language.Jp:
				transform.localPosition += m_Position_Jp;
				break;

			case (int)ConfigData.Language.Fr:
				transform.localPosition += m_Position_Fr;
				break;

			case (int)ConfigData.Language.Zh_cht:
				transform.localPosition += m_Position_Zh_cht;
				break;

			case (int)ConfigData.Language.Zh_chs:
				transform.localPosition += m_Position_Zh_chs;
				break;

			default:
				break;
		}

		//localize image
		Image image = GetComponent<Image>();
		// Objects without an Image, such as text-only labels, get only the position change.
		if (image != null)
		{
			switch (configData.language)
			{
				case (int)ConfigData.Language.Kor:
					if (m_Image_Kor != null)
					{
						image.sprite = m_Image_Kor;
					}
					break;

				case (int)ConfigData.Language.En:
					if (m_Image_En != null)
					{
						image.sprite = m_Image_En;
					}
					break;

				case (int)ConfigData.Language.Jp:
					if (m_Image_Jp != null)
					{
						image.sprite = m_Image_Jp;
					}
					break;

				case (int)ConfigData.Language.Fr:
					if (m_Image_Fr != null)
					{
						image.sprite = m_Image_Fr;
					}
					break;

				case (int)ConfigData.Language.Zh_cht:
					if (m_Image_Zh_cht != null)
					{
						image.sprite = m_Image_Zh_cht;
					}
					break;

				case (int)ConfigData.Language.Zh_chs:
					if (m_Image_Zh_chs != null)
					{
						image.sprite = m_Image_Zh_chs;
					}
					break;

				default:
					break;
			}
		}
	}
}
