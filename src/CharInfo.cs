/*
 * Holds three public strings; the empty constructor sets none, so all stay null until assigned.
 */
using UnityEngine;

public class CharInfo {
    public string name;
	public string key;
    public string url;

	public CharInfo(){
	}
}
