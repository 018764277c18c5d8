// The game's shared logic: the base of every module (reads the state and the definitions through the core, registers its command rules).
using System;
using PestelLib.SharedLogic.Defs;
using S;

namespace PestelLib.SharedLogic.Modules
{
    public abstract class SharedLogicModule
    {
        protected readonly SharedLogicCore Core;

        protected SharedLogicModule(SharedLogicCore core)
        {
            Core = core;
        }

        protected SportsmanState State
        {
            get { return Core.State; }
        }

        protected Definitions Defs
        {
            get { return Core.Defs; }
        }

        protected void Register<T>(Action<T> rule) where T : class
        {
            Core.RegisterCommand(rule);
        }

        protected void Log(string message)
        {
            Core.Log(message);
        }
    }
}
