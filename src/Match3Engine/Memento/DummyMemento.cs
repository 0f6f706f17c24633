/*
 * A memento whose Restore does nothing, for pops that need no saved state.
 */
namespace Match3Engine.Memento
{
	public class DummyMemento : IMemento
	{
		public DummyMemento() 
		{
			
		}
		
		public void Restore(IOriginator originator)
		{
			
		}
	}	
}
