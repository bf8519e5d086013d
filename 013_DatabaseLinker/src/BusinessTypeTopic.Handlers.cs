using System;

namespace DatabaseLinker
{
    // Second half of BusinessTypeTopic: wiring the handlers it declares.
    internal abstract partial class BusinessTypeTopic
    {
        protected override void AddHandlers()
        {
            _businessType.Refresh += _businessType_Refresh;
            _dataContainerDefinition.SubmitEditor += _dataContainerDefinition_SubmitEditor;
            _customPropertiesDefinition.CanShowBasicOrAllProperties += _customPropertiesDefinition_CanShowBasicOrAllProperties;
        }

        public override void Dispose()
        {
            foreach (CommandRelation commandRelation in _commands)
                commandRelation.Dispose();
            _commands.Clear();
            base.Dispose();
        }
    }
}
