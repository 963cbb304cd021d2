/*
 * Checks the Kaprekar component through the scripted harness, which runs a scene, advances time
 * and returns the log lines each step produced, and also by calling Iterate directly; Point
 * arithmetic and rounding and the list Union extension are checked too.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class KaprekarTests {
	[Fact]
	public void AFrameLogsTheStepsOfItsNumberTo6174() {
		List<string> lines = Fresh.Run("kaprekar", "wait 0.02");
		Assert.Equal(new[] {
			"0.02 # 3524 : 3 iterations to get 6174***",
			"Iterate: 3524 => 5432 - 2345 = 3087",
			"Iterate: 3087 => 8730 - 0378 = 8352",
			"Iterate: 8352 => 8532 - 2358 = 6174" }, lines);
	}

	[Fact]
	public void ANumberOfFourEqualDigitsLogsNothing() {
		Fresh.Run("kaprekar");
		// The number is advanced before each frame uses it: 1110 becomes 1111, whose four equal
		// digits log nothing, and the next frame's 1112 reaches 6174 in five steps.
		Fresh.Scene("kaprekar").GetComponent<Kaprekar>().number = 1110;
		Assert.Empty(Fresh.More("wait 0.02"));
		Assert.Equal("0.04 # 1112 : 5 iterations to get 6174***", Fresh.More("wait 0.02")[0]);
	}

	[Fact]
	public void AStepKeepsALeadingZero() {
		Kaprekar k = new GameObject("k").AddComponent<Kaprekar>();
		k.msg = string.Empty;
		// 2111 - 1112 = 999 is logged padded to four digits, and fed back it counts as 0999, so
		// 9990 - 0999 = 8991.
		Assert.Equal(999, k.Iterate(2111));
		Assert.Equal("\nIterate: 2111 => 2111 - 1112 = 0999", k.msg);
		Assert.Equal(8991, k.Iterate(999));
	}

	[Fact]
	public void ANumberThatNeverReaches6174StopsAfterTwentySteps() {
		Fresh.Run("kaprekar");
		// 12344 becomes 12345, a five-digit number, so the loop stops at twenty steps and the
		// header reads as a failure.
		Fresh.Scene("kaprekar").GetComponent<Kaprekar>().number = 12344;
		List<string> lines = Fresh.More("wait 0.02");
		Assert.Equal("0.02 # 12345 !!!FAIL!!!", lines[0]);
		Assert.Equal(20, lines.Count(l => l.StartsWith("Iterate:")));
	}
}

public class PointAndUnionTests {
	[Fact]
	public void PointRoundsHalvesToEven() {
		Point p = new Point(2.5f, 3.5f);
		Assert.Equal("2,4", p.ToString());
		// The Vector3 form takes x and z and ignores y, so (-2.5, 9, 4.4) rounds to -2,4.
		Assert.Equal("-2,4", new Point(new Vector3(-2.5f, 9f, 4.4f)).ToString());
	}

	[Fact]
	public void PointArithmeticIsComponentwise() {
		Assert.Equal("8,15", (new Point(2, 3) * new Point(4, 5)).ToString());
		Assert.Equal("-2,3", new Point(2, -3).Reverse().ToString());
		Assert.Equal("3,1", (new Point(1, 2) + new Point(4, 5) - new Point(2, 6)).ToString());
	}

	[Fact]
	public void UnionAddsOnlyWhatIsMissing() {
		List<int> list = new List<int> { 1, 2 };
		Assert.Same(list, list.Union(new List<int> { 2, 3, 3 }));
		Assert.Equal(new[] { 1, 2, 3 }, list);
		Assert.Equal(new[] { 1, 2, 3 }, list.Union(null));
	}
}
