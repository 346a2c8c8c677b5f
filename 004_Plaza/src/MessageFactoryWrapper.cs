/*
 * Adapts the P2ClientGateMTA32 message factory to IStorageProvider: StoreValue forwards name and
 * config to Init, and CreateMessage wraps each message made by name.
 */
using P2ClientGateMTA32;

sealed class MessageFactoryWrapper : IStorageProvider
{
	private readonly CP2BLMessageFactory _factory;

	public MessageFactoryWrapper()
	{
		_factory = new CP2BLMessageFactoryClass();
	}

	void IStorageProvider.StoreValue(string name, string config)
	{
		_factory.Init(name, config);
	}

	IDataStore IStorageProvider.CreateMessage(string type)
	{
		return new BlMessageWrapper(_factory.CreateMessageByName(type));
	}
}
