/*
 * Holds the pair rules that decide whether two adjacent piece types join one group, plus the
 * scoring for finished groups. Each rule names two types and the type their group becomes. check
 * rebuilds the table with init on every call, then checkInRule finds the first rule matching the
 * pair in either order and writes its result into the group's cellType. checkOrder maps a group's
 * type and size to a RuleOrder; every helper except orderRen doubles its start values for each
 * cell past three, up to five.
 */
using UnityEngine;
using System.Collections;

public class CheckRule : Object
{
	private struct Rule{
	
		public CellType typeO;
		
		public CellType typeT;
		
		public CellType result;
		
	}
	
	public const int NUM1 = 7;
	
	public const int NUM2 = 14;
	
	public static ArrayList ruleList;
	
	public static int MaxCellType;
	
	/// <summary>
	/// Replaces ruleList with a new table on each call. It also sets MaxCellType to MS1, which
	/// checkInRule uses as the threshold for keeping a group's type.
	/// </summary>
	public static bool init(){
		
		ruleList = new ArrayList();
		
		MaxCellType = (int)CellType.CELL_TYPE_MS1;
		
		Rule  r;
		//玻璃兵：mu1 mu1=mu2,mu2m2=mu3,mu3mu3=mu4,mu4mu4=mu5,s1s1=s2,s2s2=s3,s3s3=s4,s4s4=s5,mu5mu5=0,s5s5=0;
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MU1;
		
		r.typeT=CellType.CELL_TYPE_MU1;
		
		r.result=CellType.CELL_TYPE_MU2;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MU2;
		
		r.typeT=CellType.CELL_TYPE_MU2;
		
		r.result=CellType.CELL_TYPE_MU3;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MU3;
		
		r.typeT=CellType.CELL_TYPE_MU3;
		
		r.result=CellType.CELL_TYPE_MU4;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MU4;
		
		r.typeT=CellType.CELL_TYPE_MU4;
		
		r.result=CellType.CELL_TYPE_MU5;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_S1;
		
		r.typeT=CellType.CELL_TYPE_S1;
		
		r.result=CellType.CELL_TYPE_S2;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_S2;
		
		r.typeT=CellType.CELL_TYPE_S2;
		
		r.result=CellType.CELL_TYPE_S3;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_S3;
		
		r.typeT=CellType.CELL_TYPE_S3;
		
		r.result=CellType.CELL_TYPE_S4;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_S4;
		
		r.typeT=CellType.CELL_TYPE_S4;
		
		r.result=CellType.CELL_TYPE_S5;
		
		ruleList.Add(r);

		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MU5;
		
		r.typeT=CellType.CELL_TYPE_MU5;
		
		r.result=CellType.CELL_TYPE_NULL;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_S5;
		
		r.typeT=CellType.CELL_TYPE_S5;
		
		r.result=CellType.CELL_TYPE_NULL;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_S5;
		
		r.typeT=CellType.CELL_TYPE_MU5;
		
		r.result=CellType.CELL_TYPE_MS1;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MS1;
		
		r.typeT=CellType.CELL_TYPE_MS1;
		
		r.result=CellType.CELL_TYPE_MS2;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_MS2;
		
		r.typeT=CellType.CELL_TYPE_MS2;
		
		r.result=CellType.CELL_TYPE_MS3;
		
		ruleList.Add(r);
		
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_SHUIJING;
		
		r.typeT=CellType.CELL_TYPE_SHUIJING;
		
		r.result=CellType.CELL_TYPE_NONE;
		
		ruleList.Add(r);
		
		r = new Rule();
		
		r.typeO=CellType.CELL_TYPE_REN;
		
		r.typeT=CellType.CELL_TYPE_REN;
		
		r.result=CellType.CELL_TYPE_NONE;
		
		ruleList.Add(r);
					
		return true;
	}
	
	/// <summary>
	/// 检查是否三连通
	/// </summary>
	/// <param name="cellTypeO">
	/// A <see cref="CellType"/>
	/// </param>
	/// <param name="cellTypeT">
	/// A <see cref="CellType"/>
	/// </param>
	/// <param name="list">
	/// A <see cref="CheckCellList"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public static bool check (CellType cellTypeO,CellType cellTypeT,CheckCellList list)
	{
		
		// Rebuilding here means checkInRule never sees a null ruleList when called through check.
		CheckRule.init();
		
		if(CheckRule.checkInRule(cellTypeO,cellTypeT,list)){
			
			return true;
		}
	    
			return false;
		
	}
	
	/// <summary>
	/// 检查是否匹配第一叠加规则
	/// </summary>
	/// <param name="cellTypeO">
	/// A <see cref="CellType"/>
	/// </param>
	/// <param name="cellTypeT">
	/// A <see cref="CellType"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public static bool checkInRule(CellType cellTypeO,CellType cellTypeT,CheckCellList list){
		
		// Rules are tried in table order and the first match wins. A pair with no rule, such as
		// MU1 beside MU2, returns false, and the fill does not cross it.
		if(CheckRule.ruleList!=null){
			
			for (int i=0; i<CheckRule.ruleList.Count; i++) {
				
				Rule r = (Rule)CheckRule.ruleList[i];
				
				if(r.typeO==cellTypeO&&r.typeT==cellTypeT){
					
					
					
					// The rule result is written into list.cellType, not compared with it, so the
					// group's type can change as the fill goes on; for example, S5 beside MU5 sets
					// it to MS1.
					int type=(int)list.cellType;
					
					// Types below MaxCellType (MS1) always take the rule result. Types at or above
					// it are never downgraded to CELL_TYPE_NULL.
					if(type<CheckRule.MaxCellType){
						
						list.cellType=r.result;
						
					}else if(r.result!=CellType.CELL_TYPE_NULL){
						
					    list.cellType=r.result;
					}
					
					return true;
				}else if(r.typeO==cellTypeT&&r.typeT==cellTypeO){
					
					int type=(int)list.cellType;
					
					if(type<CheckRule.MaxCellType){
						
						list.cellType=r.result;
						
					}else if(r.result!=CellType.CELL_TYPE_NULL){
						
					    list.cellType=r.result;
					}
					
					return true;
				}
				
			}
			
		
		}
		
		return false;
		
	}
	
	
	/// <summary>
	/// Types with an empty case (S1 to S4, MS3) and types not listed return the default RuleOrder
	/// made here. MU1 to MU4 share orderOne, and MU5 and S5 share orderTwo.
	/// </summary>
	public static RuleOrder checkOrder(int count,CellType cellType){
		
		RuleOrder order=new RuleOrder();
		
		switch (cellType) {
		case CellType.CELL_TYPE_MU1:
		   order=orderOne(count);
		   break;
		case CellType.CELL_TYPE_MU2:
			order = orderOne(count);
			break;
		case CellType.CELL_TYPE_MU3:
			order = orderOne(count);
			break;
		case CellType.CELL_TYPE_MU4:
			order = orderOne(count);
			break;
		case CellType.CELL_TYPE_MU5:
			order = orderTwo(count);
			break;
		case CellType.CELL_TYPE_S1:
			break;
		case CellType.CELL_TYPE_S2:
			break;
		case CellType.CELL_TYPE_S3:
			break;
		case CellType.CELL_TYPE_S4:
			break;
		case CellType.CELL_TYPE_S5:
			order = orderTwo(count);
			break;
		case CellType.CELL_TYPE_MS1:
			order = orderThree(count);
			break;
		case CellType.CELL_TYPE_MS2:
			order=orderMs2(count);
			break;
		case CellType.CELL_TYPE_MS3:
			break;
		case CellType.CELL_TYPE_SHUIJING:
			order=orderShuijing(count);
			break;
		case CellType.CELL_TYPE_STREN:
			order=orderShiRen(count);
			break;
		case CellType.CELL_TYPE_REN:
			order=orderRen(count);
			break;
			
			
		}
		
		return order;
	}
	private static RuleOrder orderRen (int count)
	{
		RuleOrder r =new RuleOrder();
		
		// The result does not depend on count: every group gets rema 0, zhuan 0 and zhanche 1.
		if(count>3){
			count=3;
		}
		
		r.rema=0;
		
		r.zhuan=0;
		
		r.zhanche=1;
	
		return r;
	}
	private static RuleOrder orderThree (int count)
	{
		RuleOrder r =new RuleOrder();
		
		if(count>5){
			count=5;
		}
		
		r.rema=6;
		
		r.zhuan=300;
		
		// After the cap at 5, the loop runs count-3 times and doubles both values each time. Count
		// 3 gives 6/300, 4 gives 12/600, and 5 or more gives 24/1200; the count-- inside does not
		// change the number of passes.
		for (int i=count-3; i>0; i--) {
			r.rema*=2;
			
			r.zhuan*=2;
			
			count--;
		}
		return r;
	}
	
	
	private static RuleOrder orderMs2 (int count)
	{
		RuleOrder r =new RuleOrder();
		
		if(count>5){
			count=5;
		}
		
		r.rema=12;
		
		r.zhuan=600;
		
		// The same doubling starts from 12/600, so a five-cell group yields 48/2400.
		for (int i=count-3; i>0; i--) {
			r.rema*=2;
			
			r.zhuan*=2;
			
			count--;
		}
		return r;
	}
	private static RuleOrder orderTwo (int count)
	{
		RuleOrder r =new RuleOrder();
		
		if(count>5){
			count=5;
		}
		
		r.rema=5;
		
		r.zhuan=0;
		
		// zhuan starts at 0 and stays 0; rema is 5, 10 or 20 for groups of 3, 4 and 5 or more.
		for (int i=count-3; i>0; i--) {
			r.rema*=2;
			
			r.zhuan*=2;
			
			count--;
		}
		return r;
	}
	private static RuleOrder orderShuijing (int count)
	{
		RuleOrder r =new RuleOrder();
		
		if(count>5){
			count=5;
		}
		
		r.rema=10;
		
		r.zhuan=20;
		
		// Doubles from 10/20, so a four-cell group yields 20/40.
		for (int i=count-3; i>0; i--) {
			r.rema*=2;
			
			r.zhuan*=2;
			
			count--;
		}
		return r;
	}
	
	
	
	
	
	private static RuleOrder orderOne (int count)
	{
		RuleOrder r =new RuleOrder();
		
		if(count>5){
			count=5;
		}
		
		r.rema=1;
		
		r.zhuan=0;
		
		// rema is 1, 2 or 4 for groups of 3, 4 and 5 or more, and zhuan stays 0.
		for (int i=count-3; i>0; i--) {
			r.rema*=2;
			
			r.zhuan*=2;
			
			count--;
		}
		return r;
	}
	private static RuleOrder orderShiRen (int count)
	{
		RuleOrder r =new RuleOrder();
		
		if(count>5){
			count=5;
		}
		
		r.rema=0;
		
		r.zhuan=0;
		
		r.killsr=1;
		
		// Only killsr grows here, taking 1, 2 or 4; rema and zhuan stay 0 because doubling 0
		// leaves 0.
		for (int i=count-3; i>0; i--) {
			r.rema*=2;
			
			r.zhuan*=2;
			
			r.killsr*=2;
			
			count--;
		}
		return r;
	}
	
	
	
	
	
	
}
