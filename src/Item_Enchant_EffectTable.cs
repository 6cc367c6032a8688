/// <summary>
/// Holds four multiplier tables of eight entries each, indexed by enchant level 0 through 7: attack
/// and defence for regular items, plus separate wing tables. All four hold the same values up to
/// 2.5 at level 6. At level 7 the regular tables reach 3.0 and the wing tables reach 4.0.
/// </summary>
public class Item_Enchant_EffectTable
{
	static public float[] attackEffect = {
											1.0f,	// 0
											1.1f,	// 1	
											1.2f,	// 2	
											1.3f,	// 3	
											1.5f,	// 4	
											2.0f,	// 5
											2.5f,	// 6		
											3.0f	// 7			
										};
	static public float[] deffenceEffect = {
											1.0f,	// 0
											1.1f,	// 1	
											1.2f,	// 2	
											1.3f,	// 3	
											1.5f,	// 4	
											2.0f,	// 5
											2.5f,	// 6		
											3.0f	// 7			
										};										
	static public float[] wingAttackEffect = {
											1.0f,	// 0
											1.1f,	// 1	
											1.2f,	// 2	
											1.3f,	// 3	
											1.5f,	// 4	
											2.0f,	// 5
											2.5f,	// 6		
											4.0f	// 7			
										};										
	static public float[] wingDeffenceEffect = {
											1.0f,	// 0
											1.1f,	// 1	
											1.2f,	// 2	
											1.3f,	// 3	
											1.5f,	// 4	
											2.0f,	// 5
											2.5f,	// 6		
											4.0f	// 7			
										};										
}
