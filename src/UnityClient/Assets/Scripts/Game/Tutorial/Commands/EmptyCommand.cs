/*
 * Provides a command that does nothing when executed.
 */
using strange.extensions.command.impl;
namespace BoardKings.Tutorial.Commands
{
    public class EmptyCommand : Command
    {
        public override void Execute()
        {
        }
    }
}
