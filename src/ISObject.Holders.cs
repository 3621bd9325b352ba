namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The holders of an object's states, change log and documents, kept on its ISObject record.
    /// </summary>
    public partial class ISObject
    {
        private StateHolder _StateHolder;
        private LogHolder _LogHolder;
        private DocumentHolder _DocumentHolder;

        public long IDStateHolder
        {
            get { CheckAttributes(); return _Attributes.IDStateHolder; }
        }

        public long IDLogHolder
        {
            get { CheckAttributes(); return _Attributes.IDLogHolder; }
        }

        public int IDDocumentHolder
        {
            get { CheckAttributes(); return _Attributes.IDDocumentHolder; }
        }

        public StateHolder StateHolder
        {
            get { return (StateHolder)(_StateHolder = (StateHolder)GetPropertyValue("StateHolder", _StateHolder, IDStateHolder)); }
            internal set
            {
                _StateHolder = (StateHolder)SetProperty(_StateHolder, value, ref _Attributes.IDStateHolder, value != null ? value.IDStateHolder : INT_NULL_KEY);
            }
        }

        public LogHolder LogHolder
        {
            get
            {
                _LogHolder = (LogHolder)GetPropertyValue("LogHolder", _LogHolder, IDLogHolder);
                if (_LogHolder != null) _LogHolder.Owner = this;
                return _LogHolder;
            }
            internal set
            {
                _LogHolder = (LogHolder)SetProperty(_LogHolder, value, ref _Attributes.IDLogHolder, value != null ? value.IDLogHolder : INT_NULL_KEY);
            }
        }

        public DocumentHolder DocumentHolder
        {
            get { return (DocumentHolder)(_DocumentHolder = (DocumentHolder)GetPropertyValue("DocumentHolder", _DocumentHolder, IDDocumentHolder)); }
        }

        /// <summary>
        /// The entries of the object's change log; null while it has no log.
        /// </summary>
        public ObjectLogCollection ObjectLog
        {
            get { return LogHolder != null ? LogHolder.ObjectLog : null; }
        }

        internal void MarkUpdated()
        {
            if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
        }

        /// <summary>
        /// Unsaved states or log entries count as a change of the record.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState res = base.GetPropertiesState();
            foreach (BaseBusinessObject holder in new BaseBusinessObject[] { _StateHolder, _LogHolder })
                if (res == EnumSaveState.UNCHANGED && holder != null && holder.GetTotalSaveState() != EnumSaveState.UNCHANGED)
                    res = EnumSaveState.UPDATED;
            return res;
        }

        /// <summary>
        /// New holders are stored first, so that the record keeps their keys.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_StateHolder != null)
            {
                _StateHolder.Save(CheckVersion);
                _Attributes.IDStateHolder = SetAttrribute(ref _Attributes.IDStateHolder, _StateHolder.IDStateHolder, "StateHolder");
            }
            if (_LogHolder != null)
            {
                // another copy of the record may have stored a log since this one was read: the new entries go to it
                LogHolder stored = _LogHolder.IsInserted && PrimaryKey != INT_NULL_KEY ? new ISObject(_BusinessCore, PrimaryKey).LogHolder : null;
                if (stored != null)
                {
                    foreach (ObjectLog entry in _LogHolder.ObjectLog)
                        stored.ObjectLog.Add(entry);
                    _LogHolder = stored;
                }
                _LogHolder.Save(CheckVersion);
                _Attributes.IDLogHolder = SetAttrribute(ref _Attributes.IDLogHolder, _LogHolder.IDLogHolder, "LogHolder");
            }
            base.SaveAttrs(CheckVersion);
        }
    }
}
