/*
 * Splits a comma-separated line into exactly 20 trimmed slots. Missing fields are null and fields
 * past the 20th are dropped. For example, "a, b" gives "a" and "b", and the rest are null.
 */
using System;
using UnityEngine;

public class ParseCsv {
	public string[] value = new string[20];
	
	public ParseCsv() {}
	
	public ParseCsv(string str) {
		txtProcess(str);
	}
	public void txtProcess(string str) {
	    string[] sep=str.Split(',');
		for(int i =0; i<20;i++) {
			if (i<sep.Length) {
				value[i]= sep[i].Trim();
			}else {
				value[i]= null;
			}
		}
	}
}
