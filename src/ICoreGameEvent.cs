/*
 * Game event exposing a list of ICoreTaskLogic items through GetCoreTaskLogics.
 */
using System.Collections.Generic;
using Match3Engine;

public interface ICoreGameEvent
{
    List<ICoreTaskLogic> GetCoreTaskLogics();
}
