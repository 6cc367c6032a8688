using UnityEngine;


	/// <summary>
	/// Stores the extra weight contributed by this piece of equipment.
	/// </summary>
	public partial class ItemBase : MonoBehaviour
	{		
		/// 장비 착용에 의한 무게 증가량.
		[SerializeField]
		private float m_fAddonWeight = 0;
		public float weight
		{
			get
			{
				return m_fAddonWeight;
			}
		}
	}
