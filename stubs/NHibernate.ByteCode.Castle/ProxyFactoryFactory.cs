// Stand-in for NHibernate.ByteCode.Castle's ProxyFactoryFactory: hands on to NHibernate's own proxy factory.
namespace NHibernate.ByteCode.Castle
{
    public class ProxyFactoryFactory : NHibernate.Bytecode.StaticProxyFactoryFactory
    {
    }
}
