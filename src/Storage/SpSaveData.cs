/*
 * Holds an empty save-data class with only a parameterless constructor.
 */
namespace CatGame.Storage
{
	public class SpSaveData
	{
        public SpSaveData(){
            
        }
    }
}
