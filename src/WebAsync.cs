using System;
using System.Collections;
using System.Net;
using System.Threading.Tasks;

/// <summary>
/// Waits for a WebRequest inside a coroutine: the request runs off the main thread, so the frame
/// goes on until it answers. A failure leaves its message in requestState.errorMessage.
/// </summary>
public class WebAsync
{
    public bool isResponseCompleted;
    public RequestState requestState;

    public IEnumerator GetResponse(WebRequest request)
    {
        isResponseCompleted = false;
        RequestState state = new RequestState();
        state.webRequest = request;
        requestState = state;

        Task task = Task.Run(() => {
            try {
                state.webResponse = request.GetResponse();
            } catch (Exception e) {
                state.errorMessage = e.Message;
            }
        });

        while (!task.IsCompleted) {
            yield return null;
        }

        isResponseCompleted = true;
    }
}
