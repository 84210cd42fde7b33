/*
 * Splits a line at single spaces: the first part becomes `token`, and up to 20 following parts
 * fill `value`, trimmed, with the rest null. For example, "move 1 2" gives token "move" and values
 * "1" and "2". Double spaces yield empty-string entries.
 */
using UnityEngine;

public class ParseSsv {
	public string token;
	public string[] value = new string[20];
	public ParseSsv() {
		
	}
	public ParseSsv(string str) {
		txtProcess(str);
	}
	public void txtProcess(string str) {
	    string[] sep=str.Split(' ');
		token = sep[0].Trim();
		// A new array is made on each call, so an array taken from an earlier parse is not
		// overwritten.
		value = new string[20];
		for(int i =0; i<20;i++) {
			if (i<sep.Length-1) {
				value[i]= sep[i+1].Trim();
			}else {
				value[i]= null;
			}
		}
	}
}
