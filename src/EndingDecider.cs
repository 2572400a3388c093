using UnityEngine;

public class EndingDecider : MonoBehaviour
{
	[SerializeField]
	private GameObject _car, _deer;

	/// <summary>
	/// The selector is fixed at 3, so only the "both disappear" branch runs; the deer may be
	/// unassigned and is checked for null, but the car is not.
	/// </summary>
	public void DecideEnding()
	{
		int ending = 3;
		switch(ending)
		{
			case 0:
				//both remain - happens as part of the final choice in the conversation
				break;

			case 1:
				//car disappears
				_car.SetActive(false);
				break;

			case 2:
				//deer disappears
				if(_deer != null)
				{
					_deer.SetActive(false);
				}
				break;

			case 3:
				//both disappear
				_car.SetActive(false);
				if(_deer != null)
				{
					_deer.SetActive(false);
				}
				break;
		}
	}
}
