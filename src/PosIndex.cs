/*
 * A pair of indices i and j with an isNull flag that is set through setIsNull.
 */
using UnityEngine;

public class PosIndex : Object {

	public int i;
	public int j;

	public bool isNull;

	public PosIndex(){
	}
	public PosIndex(int i,int j){
		this.i = i;
		this.j = j;
	}

	public void setIsNull(bool b){
		isNull = b;
	}
}
