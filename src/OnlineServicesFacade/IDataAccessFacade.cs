/*
 * Client-side read and write of data values, synchronously or through Begin/End pairs, disposable
 * and exposing whether it is faulted. The list forms return arrays; the single-value Write may
 * return null, while Read never does per its annotation.
 */
using System;
using System.Collections.Generic;

using BelneVel.CoreUtil.ExceptionHandling;
using BelneVel.Contracts.DataAccess;
using JetBrains.Annotations;

namespace BelneVel.OnlineServicesFacade
{
  public interface IDataAccessFacade : IDisposable
  {
    bool IsFaulted { get; }

    IAsyncResult BeginRead(IList<DataIdentifier> identifiers, AsyncCallback userCallback, object asyncState);

    IAsyncResult BeginWrite(IList<DataValue> values, AsyncCallback userCallback, object asyncState);

    [NotNull]
    DataValue[] EndRead(IAsyncResult asyncResult);

    [NotNull]
    MessageInfo[] EndWrite(IAsyncResult result);

    [NotNull]
    DataValue[] Read([NotNull] IList<DataIdentifier> identifiers);

    [NotNull]
    DataValue Read([NotNull] DataIdentifier identifier);

    [NotNull]
    MessageInfo[] Write([NotNull] IList<DataValue> values);

    [CanBeNull]
    MessageInfo Write([NotNull] DataValue value);
  }
}
