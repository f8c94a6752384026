/*
 * Plain data holder for a player: a Name string and an IsComputer flag.
 */
using UnityEngine;

public class DemoPlayer {
	public string Name { get; set; }
	public bool IsComputer { get; set; }
}
