using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour
{
	[Header("ConfigData")]
	[SerializeField]
	private ConfigData configData;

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
			case 0:
				transform.localPosition += m_Position_Kor;
				break;

			case 1:
				transform.localPosition += m_Position_En;
				break;

			case 2:
				transform.localPosition += m_Position_Jp;
				break;

			case 3:
				transform.localPosition += m_Position_Fr;
				break;

			case 4:
				transform.localPosition += m_Position_Zh_cht;
				break;

			case 5:
				transform.localPosition += m_Position_Zh_chs;
				break;

			default:
				break;
		}

		//localize image
		Image image = GetComponent<Image>();
		if (image != null)
		{
			switch (configData.language)
			{
				case 0:
					if (m_Image_Kor != null)
					{
						image.sprite = m_Image_Kor;
					}
					break;

				case 1:
					if (m_Image_En != null)
					{
						image.sprite = m_Image_En;
					}
					break;

				case 2:
					if (m_Image_Jp != null)
					{
						image.sprite = m_Image_Jp;
					}
					break;

				case 3:
					if (m_Image_Fr != null)
					{
						image.sprite = m_Image_Fr;
					}
					break;

				case 4:
					if (m_Image_Zh_cht != null)
					{
						image.sprite = m_Image_Zh_cht;
					}
					break;

				case 5:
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
