using UnityEngine;

namespace Fencing
{
	/// <summary>
	/// Контекст экрана ввода во время боя для таких режимов как 1х1, 1хМного, турнир
	/// </summary>
	public class BattleInputStandard : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{

		}

		// Update is called once per frame
		void Update ()
		{

		}
	}
}
