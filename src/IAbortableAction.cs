/*
 * Declares members for requesting and checking an abort, and for reporting phases, subphases and
 * progress.
 */
using System;

namespace Quaretix.InShop.BusinessLayer {
    public interface IAbortableAction {
        void RequestAbort();
        bool IsAbortRequested();

        void StartPhase(string phase);
        void StartSubPhase(string subphase);

        void Progress(int currentIndex, int totalCount);
    }
}
