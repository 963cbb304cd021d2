/*
 * Each frame, adds one to a counter and runs Kaprekar's routine on it. The routine pads the number
 * to four digits, arranges the digits in ascending and descending order, and subtracts the smaller
 * arrangement from the larger. It repeats this until 6174 appears or twenty steps pass. Iterate
 * appends each step to msg, and DoNum puts a summary line in front and logs it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kaprekar : MonoBehaviour {

	public static readonly int KaprekarsConstant = 6174;

	void Start() {
	}

	public int number;
	public string msg;

	void Update() {
		// The counter rises by one per frame, so each frame tests the next integer.
		number++;
		DoNum(number);
	}

	//========================================================================================================
	// Main Kaprekar
	//========================================================================================================

	public void DoNum(int num) {
		// Skips zero, negatives and repdigits such as 2222, whose two digit orders are equal and
		// so give a difference of zero.
		if(!IsLegal(num)) { return; }

		msg = string.Empty;
		int origin = num,
		iterations = 0;
		while(num != KaprekarsConstant) {
			iterations++;
			num = Iterate(num);
			// Caps the loop at twenty steps; a number that has not reached 6174 by then is logged
			// as a failure.
			if(iterations == 20) { break; }
		}
		if(num != KaprekarsConstant) {
			msg = string.Format("# {0} !!!FAIL!!!\n", origin) + msg;
		} else {
				msg = string.Format("# {0} : {1} iterations to get {2}***\n", origin, iterations, num) + msg;
		}

		Debug.Log(msg);
	}

	//========================================================================================================
	// Iteration
	//========================================================================================================

	public int Iterate(int num) {

		// Comparing the results sets the subtraction order by value rather than by sort direction;
		// for example, 3524 gives 5432 - 2345 = 3087.
		int big = Sort(num, 1),
		small = Sort(num, -1),
		max = (big > small) ? big : small,
		min = (big < small) ? big : small,
		dif = max - min;

		msg += string.Format("\nIterate: {0} => {1} - {2} = {3}", Pad(num), Pad(max), Pad(min), Pad(dif));
		return dif;
	}

	//========================================================================================================
	// Legality Checks
	//========================================================================================================

	public bool IsLegal(int num) {
		return !(
			num <= 0 ||
			num == 1111 ||
			num == 2222 ||
			num == 3333 ||
			num == 4444 ||
			num == 5555 ||
			num == 6666 ||
			num == 7777 ||
			num == 8888 ||
			num == 9999
			);
	}

	//========================================================================================================
	// Miscellaneous
	//========================================================================================================

	public string Pad(int num) {
		// Padding keeps leading zeros as digits; for example, 999 becomes 0999, so the next step
		// is 9990 - 0999 = 8991.
		return num.ToString().PadLeft(4, '0');
	}

	public int Sort(int num, int dir) {
		string input = Pad(num);
		List<char> list = new List<char>(input.ToCharArray());
		list.Sort();
		// A negative dir reverses the ascending sort to give descending digits; any other value
		// keeps them ascending.
		if(dir < 0) { list.Reverse(); }
		string result = new string(list.ToArray());

		int outVal = -1;
		if(!int.TryParse(result, out outVal)) { return -1; }
		return outVal;
	}
}
