/*
 * Abstract base for the card models; its constructor, Dispose and UpdateLocker have empty bodies.
 */
using System;

namespace Fencing
{
	public abstract class CardItemBaseModel : IDisposable
	{
	    protected CardItemBaseModel()
	    {
	    }

	    public void Dispose()
	    {
	    }

	    public void UpdateLocker()
	    {
	    }
	}
}
