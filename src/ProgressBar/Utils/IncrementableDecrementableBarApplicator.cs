namespace ProgressBar.Utils
{
	/// <summary>
	/// Interface for objects supporting increment/decrement values
	/// </summary>
	public interface IIncrementable
	{
		/// <summary>
		/// Increments the value by the specified quantity
		/// </summary>
		void IncrementValue(float inc);
	}
	/// <summary>
	/// Interface for objects supporting decrement/decrement values
	/// </summary>
	public interface IDecrementable
	{
		/// <summary>
		/// Decrement the value by the specified quantity
		/// </summary>
		void DecrementValue(float dec);
	}
}
