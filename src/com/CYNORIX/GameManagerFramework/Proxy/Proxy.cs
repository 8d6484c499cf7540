// Imported by DressUpScene; nothing is taken from it, so it stays empty.
namespace com.CYNORIX.GameManagerFramework.Proxy
{
}
