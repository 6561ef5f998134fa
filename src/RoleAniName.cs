/*
 * Names the Spine animations a role can play, with two properties that pick between the idle
 * variants or the minor-action variants at random.
 */
using UnityEngine;

public class RoleAniName {
	public static string idle1 = "banshendaiji";
	public static string idle2 = "quanshendaiji";
	public static string play  =     "chupai";
	public static string happy  =    "gaoxing";
	public static string sad =       "bugaoxing";
	public static string win =       "shengli";
	public static string lose =      "shibai";
	public static string other1 =      "xiaodongzuo";
	public static string other2 =      "xiaodongzuo2";

	public static string Idle {
		get {
			// Random.Range(0, 100) yields 0 to 99, so each variant is chosen half the time.
			if (Random.Range (0, 100) < 50) {
				return idle1;
			} else {
				return idle2;
			}
		}
	}

	public static string Other {
		get {
			if (Random.Range (0, 100) < 50) {
				return other1;
			} else {
				return other2;
			}
		}
	}
}
