// Stand-in for the Ookii.Dialogs library, which Installeur.cs imports and nothing calls.
namespace Ookii.Dialogs
{
}
