	/*
	 * Contract for sending to a phone number through SMS.
	 */
	namespace Core
	{
		public interface ISmsService 
		{
			void Send(string number);
		}
	}
