/*
 * The shared definitions namespace that the connection and preload scripts import.
 */
namespace Definitions.Common
{
}
