/*
 * Level-based icon: InitIcon shows only the child frame whose index equals the level and sets
 * every sprite inside it to "headicon_" plus the type id.
 */
using UnityEngine;
[System.Serializable]
public class resIconScript : MonoBehaviour {
	
	
	public virtual void InitIcon ( int level ,   string typeId ) {
		GameObject childObj = null ;
		for( int i = 0; i < transform.childCount; i++ )
		{
			childObj = transform.GetChild( i ).gameObject ;
			// Every other child is hidden, so a level with no matching child index leaves all
			// frames hidden and sets no sprite.
			childObj.SetActiveRecursively( level == i ) ;
			if( level == i ) SetIconSprite( i, typeId ) ;
		}
	}
	public virtual void SetIconSprite ( int childIndex ,   string typeId ) {
		Transform frameTf = transform.GetChild( childIndex );
		for( int i = 0; i < frameTf.childCount;i++ )
		{
			// Every sprite under the chosen frame gets the same sprite name.
			tk2dBaseSprite frameSp = frameTf.GetChild( i ).GetComponent( "tk2dBaseSprite" ) as tk2dBaseSprite;
			frameSp.spriteId = frameSp.GetSpriteIdByName( "headicon_"+typeId ) ;
		}
	}
}
