/*
 * Four integer counters that start at zero and have no behavior of their own.
 */
using System;

public class RuleOrder : Object
{

	public int rema;
	public int zhuan;
	public int zhanche;
	public int killsr;

	public RuleOrder ()
	{

		rema = 0;
		zhuan = 0;
		zhanche = 0;
		killsr = 0;
	}
}
